// Stand-in for UnityEngine's immediate-mode GUI (GUI, GUIStyle, TextAnchor; Unity is not here):
// OnGUI runs each frame; GUI.Label and GUI.Box keep that frame's text and rect in GUI.FrameTexts for
// the host to print (cleared as each frame's GUI pass begins), and GUI.Button is true when that
// frame's tap (mouse button 0 down) lands in its rect, GUI's y axis running down from the top.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleCenter, LowerLeft, LowerCenter, LowerRight }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        static readonly List<(Rect position, string text)> texts = new List<(Rect, string)>();

        static GUI() { EngineLoop.BeginGUI += texts.Clear; }

        /// <summary>The labels and boxes drawn in the latest GUI pass.</summary>
        public static IReadOnlyList<(Rect position, string text)> FrameTexts { get { return texts; } }

        public static Color color { get; set; } = Color.white;

        public static void Label(Rect position, string text) { texts.Add((position, text)); }
        public static void Label(Rect position, string text, GUIStyle style) { texts.Add((position, text)); }
        public static void Box(Rect position, string text) { texts.Add((position, text)); }

        public static bool Button(Rect position, string text)
        {
            Vector3 mouse = Input.mousePosition;
            return Input.GetMouseButtonDown(0) && position.Contains(new Vector2(mouse.x, Screen.height - mouse.y));
        }
    }
}
