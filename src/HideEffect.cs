/*
 * Turns its own GameObject off hideDelay seconds after each enable; disabling earlier cancels the
 * pending hide.
 */
using UnityEngine;

public class HideEffect : KTMonoBehaviour
{
    [SerializeField] private float hideDelay;

    void OnEnable()
    {
        Invoke("Hide", hideDelay);
    }

    void OnDisable()
    {
        CancelInvoke();
    }

    void Hide()
    {
        gameObject.SetActive(false);
    }
}
