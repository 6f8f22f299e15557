/*
 * Shows loading progress by setting an image's fill amount; with no image assigned, updates are
 * ignored.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingCanvas : KTMonoBehaviour
{

    #region Variables
    [SerializeField]
    private Image progressImage = null;
    #endregion

    #region Public Methods
    public void UpdateProgressBar(float val)
    {
        if (progressImage)
        {
            progressImage.fillAmount = val;
        }
    }
    #endregion
}
