/*
 * Inspector pair of button sprite and whether it selects night.
 */
using System;
using UnityEngine;

[Serializable]
public class DayNightInfo
{
    public Sprite sprite;
    public bool isNight;
}
