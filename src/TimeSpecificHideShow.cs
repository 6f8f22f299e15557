/*
 * At start, shows either the day objects or the night objects, following the global night flag set
 * by the day/night menu.
 */
using UnityEngine;

public class TimeSpecificHideShow : KTMonoBehaviour
{
    [SerializeField] GameObject[] dayObjects;
    [SerializeField] GameObject[] nightObjects;

    void Start()
    {
        for (int i = 0; i < dayObjects.Length; i++)
        {
            dayObjects[i].SetActive(!KTUtils.IsNightTime);
        }

        for (int i = 0; i < nightObjects.Length; i++)
        {
            nightObjects[i].SetActive(KTUtils.IsNightTime);
        }
    }
}
