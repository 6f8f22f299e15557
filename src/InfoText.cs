/*
 * Shows a status message on its own Text in one of three ways: until hidden, for a set time, or
 * blinking a set number of times. Every show call first cancels any pending hide or blink timer
 * and reactivates the object, so an older timer never cuts off a new message.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class InfoText : KTMonoBehaviour
{
    #region Variables
    private Text myText = null;
    private int blinkCount = 0;
    private int totalBlinks = 0;
    #endregion

    #region Default Methods
    private void OnDestroy()
    {
        CancelInvoke();
    }
    private void CheckToInitialize()
    {
        CancelInvoke("Hide");
        CancelInvoke("Blink");
        gameObject.SetActive(true);
        if (myText == null)
            myText = GetComponent<Text>();
    }

    private void Blink()
    {
        myText.gameObject.SetActive(!myText.gameObject.activeSelf);

        blinkCount++;

        // With totalBlinks 4 and duration 0.5, the text toggles at 0.5, 1.0, 1.5 and 2.0 seconds,
        // and on the fourth toggle it is forced hidden.
        if (blinkCount >= totalBlinks)
        {
            myText.gameObject.SetActive(false);
            CancelInvoke("Blink");
        }
    }
    #endregion

    #region Public Methods
    public void Hide()
    {
        CancelInvoke("Hide");
        CancelInvoke("Blink");
        gameObject.SetActive(false);
    }

    public void ShowTempMessage(string msg, int timeToShow = 2)
    {
        CheckToInitialize();
        myText.text = msg;

        // timeToShow is in whole seconds.
        Invoke("Hide", timeToShow);
    }

    public void ShowMessage(string msg)
    {
        CheckToInitialize();
        myText.text = msg;
    }


    public void ShowBlinkingMessage(string msg, float blinkDuration, int totalBlinks)
    {
        CheckToInitialize();
        myText.text = msg;
        this.totalBlinks = totalBlinks;

        blinkCount = 0;

        InvokeRepeating("Blink", blinkDuration, blinkDuration);
    }
    #endregion
}
