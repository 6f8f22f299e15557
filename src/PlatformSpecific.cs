/*
 * Keeps this object active only on its chosen platform; every platform but iPhone, the editor
 * included, counts as Android.
 */
using UnityEngine;

public class PlatformSpecific : MonoBehaviour
{
    [SerializeField] private PlatformType showPlatform;

    private enum PlatformType
    {
        kIOS,
        kAndroid
    }

    void Start()
    {
        gameObject.SetActive(showPlatform == (Application.platform == RuntimePlatform.IPhonePlayer ? PlatformType.kIOS : PlatformType.kAndroid));
    }
}
