/*
 * Base of the menu screens: the device's back key (Escape) runs the menu's back action.
 */
using UnityEngine;

public abstract class KTMenu : KTMonoBehaviour
{
    #region Default Methods
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnBackAction();
        }
    }
    #endregion

    #region Public Methods
    public abstract void OnBackAction();
    #endregion
}
