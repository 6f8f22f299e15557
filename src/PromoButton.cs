/*
 * A promo tile: Init sets its picture and makes a click play the button sound and open the given
 * store link; OnDestroy drops the click listener.
 */
using UnityEngine;
using UnityEngine.UI;
[RequireComponent(typeof(Button))]
[RequireComponent(typeof(Image))]
public class PromoButton : KTMonoBehaviour
{
    #region Default Methods
    private void OnDestroy()
    {
        GetComponent<Button>().onClick.RemoveAllListeners();
    }
    #endregion
    #region Public Methods
    public void Init(Sprite sprite, string url)
    {
        GetComponent<Image>().sprite = sprite;
        GetComponent<Button>().onClick.AddListener(() =>
        {
            SoundManager.PlayButtonSound();
            Application.OpenURL(url);
        });
    }
    #endregion
}
