/*
 * Keeps at most one loading panel, loaded from Resources under the first Canvas found. Show does
 * nothing if a panel exists, and Hide destroys it so the next Show creates a new one.
 */
using UnityEngine;

public class KTLoadingPanel : MonoBehaviour
{
    static KTLoadingPanel panelInstance;

    public static void Show()
    {
        if (panelInstance == null)
        {
            panelInstance = Instantiate(Resources.Load("KTLoadingPanel", typeof(KTLoadingPanel)), FindObjectOfType<Canvas>().transform) as KTLoadingPanel;
        }
    }

    public static void Hide()
    {
        if (panelInstance != null)
        {
            Destroy(panelInstance.gameObject);
            panelInstance = null;
        }
    }
}
