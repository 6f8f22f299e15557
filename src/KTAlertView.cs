/*
 * The game's own alert dialog. The one shared view is made on first use and kept across scene
 * loads. Each Show call opens a panel under it with the message and one Button per choice, named
 * by its title; a click closes that panel and raises AlertViewReturned with the alert's tag and
 * the choice's index.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class KTAlertView : KTMonoBehaviour
{
    #region Variables
    public delegate void AlertViewReturnedDelegate(int tag, int clickedIndex);
    public event AlertViewReturnedDelegate AlertViewReturned = null;

    private static KTAlertView instance = null;

    public static KTAlertView sharedInstance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("KTAlertView");
                instance = go.AddComponent<KTAlertView>();
                DontDestroyOnLoad(go);
            }
            return instance;
        }
    }
    #endregion

    #region Private Methods
    private void Show(string message, string[] titles, int[] clickedIndices, int tag)
    {
        GameObject panel = AddChild(gameObject, "AlertPanel");
        panel.AddComponent<Canvas>();
        panel.AddComponent<Image>();
        AddChild(panel, "Message").AddComponent<Text>().text = message;

        for (int i = 0; i < titles.Length; i++)
        {
            int clickedIndex = clickedIndices[i];
            GameObject button = AddChild(panel, titles[i]);
            button.AddComponent<Button>().onClick.AddListener(() =>
            {
                Destroy(panel);
                if (AlertViewReturned != null)
                    AlertViewReturned(tag, clickedIndex);
            });
            AddChild(button, "Text").AddComponent<Text>().text = titles[i];
        }
    }

    private static GameObject AddChild(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child;
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// The first button answers 0, the next 1, and so on.
    /// </summary>
    public void ShowAlertViewCSAndroid(string msg, string[] buttons, int tag)
    {
        Show(msg, buttons, Enumerable.Range(0, buttons.Length).ToArray(), tag);
    }

    /// <summary>
    /// As Android's dialog does, accept (the positive button) answers -1 and reject -2.
    /// </summary>
    public void ShowAlertViewCSAndroid(string title, string msg, string reject, string accept, int tag)
    {
        Show(title + "\n" + msg, new string[] { reject, accept }, new int[] { -2, -1 }, tag);
    }

    /// <summary>
    /// Cancel answers 0 and the other buttons 1, 2, ... in order.
    /// </summary>
    public void ShowAlertViewCS(string title, string msg, string cancel, string[] others, int tag)
    {
        Show(title + "\n" + msg, new string[] { cancel }.Concat(others).ToArray(), Enumerable.Range(0, others.Length + 1).ToArray(), tag);
    }
    #endregion
}
