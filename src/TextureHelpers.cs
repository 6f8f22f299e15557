/*
 * Works on raw Color32 arrays in Unity's row-major pixel order and wraps them for use with
 * Texture2D. The array functions do the work: ScaleColors resizes by nearest neighbour,
 * GetPartOfTheColors crops a rectangle, AddPixelsToColors pastes a block back in place, and
 * BlurColors box-blurs a square image. The texture functions read pixels with GetPixels32, call
 * the array version, then write the result with SetPixels32 and Apply. The remaining helpers fill
 * a square texture with one colour or write a texture to disk as PNG.
 */
using UnityEngine;
using System.IO;

public class TextureHelpers : MonoBehaviour
{
    /// <summary>
    /// Nearest-neighbour resize: each target pixel copies the source pixel found at its own
    /// coordinates times the size ratio, floored.
    /// </summary>
    public static Color32[] ScaleColors(Color32[] c, int width, int height, int newWidth, int newHeight)
    {
        uint newColorsLength = (uint)(newWidth * newHeight);

        Color32[] newColors = new Color32[newColorsLength];

        float ratioX = (float)width / (float)newWidth;
        float ratioY = (float)height / (float)newHeight;

        for (int y = 0, len = newHeight; y < len; y++)
        {
            // Start index of the source row. Shrinking 4x4 to 2x2 gives ratio 2, so target row 1
            // reads source row 2 at index 8, and target column 1 then reads index 8 + floor(2 * 1)
            // = 10.
            int colourIndex = Mathf.FloorToInt(ratioY * y) * width;

            int YW = y * newWidth;

            for (int x = 0; x < newWidth; x++)
            {
                newColors[YW + x] = c[colourIndex + Mathf.FloorToInt(ratioX * x)];
            }
        }

        return newColors;
    }

    public static Texture2D ScaleTexture(Texture2D t, int newWidth, int newHeight)
    {

        // The new texture uses Unity's default format with mipmaps, and t must be readable for
        // GetPixels32.
        Texture2D result = new Texture2D(newWidth, newHeight);



        // Get all the pixels
        Color32[] oldColors = t.GetPixels32();


        Color32[] newColors = ScaleColors(oldColors, t.width, t.height, newWidth, newHeight);

        // Push that edited array back up to the texture
        result.SetPixels32(newColors);
        result.Apply();

        return result;
    }

    public static void SaveTextureToFile(Texture2D texture, string fileName)
    {
        byte[] bytes = texture.EncodeToPNG();

        // Writes under the project data folder; FileMode.Create replaces any file of the same
        // name.
        FileStream fs = File.Open(Application.dataPath + @"/" + fileName, FileMode.Create);

        BinaryWriter bw = new BinaryWriter(fs);
        try
        {
            bw.Write(bytes);
        }
        finally
        {
            fs.Close();
        }
    }

    /// <summary>
    /// Copies the rectangle into a new array whose rows are SizeX wide. The rectangle must lie
    /// inside the w-wide source, because the indices are not clamped.
    /// </summary>
    public static Color32[] GetPartOfTheColors(Color32[] c, int w, int h, Rect TexturePart)
    {
        int SizeX = (int)(TexturePart.width);
        int SizeY = (int)(TexturePart.height);

        int TexPixelsCount = SizeX * SizeY;

        Color32[] TexColors = new Color32[TexPixelsCount];


        for (int y = 0; y < SizeY; y++)
        {
            for (int x = 0; x < SizeX; x++)
            {
                int colorIndex = y * SizeX + x;
                // The Rect position is added before truncation. With w = 8 and a rectangle at (2,
                // 3), target (1, 0) reads (0 + 3) * 8 + (1 + 2) = 27.
                int texIndex = (int)((y + TexturePart.y) * w + (x + TexturePart.x));

                TexColors[colorIndex] = c[texIndex];
            }
        }

        return TexColors;
    }

    public static Color32[] GetPartOfTheTextureColors(Texture2D sTexture, Rect TexturePart)
    {
        int W = sTexture.width;
        int H = sTexture.height;

        Color32[] TexturePartColors = sTexture.GetPixels32(0);

        return GetPartOfTheColors(TexturePartColors, W, H, TexturePart);
    }

    public static Texture2D GetPartOfTheTexture(Texture2D sTexture, Rect TexturePart, TextureFormat tf)
    {
        int SizeX = (int)(TexturePart.width);
        int SizeY = (int)(TexturePart.height);

        // Created in the requested format with mipmaps. An empty rectangle returns it with no
        // pixels set and no Apply.
        Texture2D tTexture = new Texture2D(SizeX, SizeY, tf, true);

        if (SizeX > 0 && SizeY > 0)
        {
            tTexture.SetPixels32(GetPartOfTheTextureColors(sTexture, TexturePart));
            tTexture.Apply();
        }

        return tTexture;
    }

    /// <summary>
    /// Pastes newPixels, read as rows of SizeX, into c at the rectangle's corner. It changes c in
    /// place and returns that same array.
    /// </summary>
    public static Color32[] AddPixelsToColors(Color32[] c, Color32[] newPixels, int stWidth, Rect TexturePart)
    {
        int SizeX = (int)(TexturePart.width);
        int SizeY = (int)(TexturePart.height);

        int x_from = (int)(TexturePart.x);
        int y_from = (int)(TexturePart.y);

        for (int y = 0; y < SizeY; y++)
        {
            for (int x = 0; x < SizeX; x++)
            {
                int colorIndex = (y + y_from) * stWidth + (x + x_from);
                int newPixelIndex = y * SizeX + x;

                // When newPixels runs out, the break ends only the current row's loop; each later
                // row tests again and stops the same way.
                if (newPixelIndex < newPixels.Length)
                {
                    c[colorIndex] = newPixels[newPixelIndex];
                }
                else
                {
                    break;
                }
            }
        }

        return c;
    }

    public static void AddPixelsToTexture(Texture2D sTexture, Color32[] newPixels, Rect TexturePart)
    {
        int stWidth = sTexture.width;

        Color32[] TerrainTextureColors = AddPixelsToColors(sTexture.GetPixels32(0), newPixels, stWidth, TexturePart);

        sTexture.SetPixels32(TerrainTextureColors);
        // Uploads without regenerating mipmaps and keeps the texture readable, so more pixels can
        // be pasted into it later.
        sTexture.Apply(false, false);
    }

    /// <summary>
    /// Treats the image as a square whose side is its width. The result is width by width,
    /// BlurColors reads width squared pixels, and Compress(false) then converts the result to a
    /// compressed format.
    /// </summary>
    public static Texture2D Blur(Texture2D image, int blurSize, bool BlurOnlyAlpha)
    {
        int w = image.width;

        Texture2D l = new Texture2D(w, w, image.format, false);


        Color32[] c = image.GetPixels32(0);

        l.SetPixels32(BlurColors(c, w, blurSize, BlurOnlyAlpha));

        l.Apply();
        l.Compress(false);

        return l;
    }

    /// <summary>
    /// Each pixel position starts a blurSize square block, clipped at the edge, and the block's
    /// average is written over the whole block. Because y and then x ascend, the last write to any
    /// pixel comes from the block that starts at it, so each output is the mean of the block
    /// reaching blurSize forward. With blurSize 2, the last position sums one pixel and keeps its
    /// colour.
    /// </summary>
    public static Color32[] BlurColors(Color32[] c, int w, int blurSize, bool BlurOnlyAlpha)
    {
        Color32[] la = new Color32[c.Length];

        for (int y = 0; y < w; y++)
        {
            for (int x = 0; x < w; x++)
            {
                Vector4 tc = new Vector4(0, 0, 0, 0);
                int nn = 0;

                int endX = x + blurSize;
                int endY = y + blurSize;
                for (int ny = y; ny < endY && ny < w; ny++)
                {
                    for (int nx = x; nx < endX && nx < w; nx++)
                    {
                        // nx picks the array row and ny the column, so x here walks the rows of
                        // the stored image.
                        Color32 co = c[nx * w + ny];

                        if (!BlurOnlyAlpha)
                        {
                            tc.x += co.r;
                            tc.y += co.g;
                            tc.z += co.b;
                        }
                        else
                        {
                            // In alpha mode the colour channels are neither summed nor kept, so
                            // the output is black with the averaged alpha; in colour mode the
                            // output alpha is always 255.
                            tc.w += co.a;
                        }
                        nn++;
                    }
                }
                // nn is at least 1 whenever blurSize is positive. With blurSize 0 or less, no
                // block is summed or written and every output pixel stays all zero.
                float n = nn;

                if (!BlurOnlyAlpha)
                {
                    tc.x /= n;
                    tc.y /= n;
                    tc.z /= n;
                }
                else
                {
                    tc.w /= n;
                }

                for (int ny = y; ny < endY && ny < w; ny++)
                {
                    for (int nx = x; nx < endX && nx < w; nx++)
                    {
                        la[nx * w + ny] = !BlurOnlyAlpha ? new Color32((byte)tc.x, (byte)tc.y, (byte)tc.z, 255) : new Color32(0, 0, 0, (byte)tc.w);
                    }
                }
            }
        }

        return la;
    }

    public static Texture2D InstantiateTextureColorFilled(int textureWidth, TextureFormat tf, Color32 c)
    {
        // Square texture without mipmaps; the final true requests linear rather than sRGB colour
        // space.
        Texture2D texture = new Texture2D(textureWidth, textureWidth, tf, false, true);

        int textureSize = textureWidth * textureWidth;

        Color32[] newColors = new Color32[textureSize];


        for (int i = 0; i < newColors.Length; i++)
        {
            newColors[i] = c;
        }

        texture.SetPixels32(newColors);
        texture.Apply();

        return texture;
    }
}
