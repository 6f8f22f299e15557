/*
 * Drives a full-screen fade plane whose alpha eases from FadeValue toward FadeNextValue over
 * CurrentFadeTimePeriod seconds. The material and the plane's visibility are touched only when the
 * value changes.
 */
using UnityEngine;

public class FadeScreen : MonoBehaviour
{
  public static InterfaceHelpers.InterfacePlane FadeScreenEntity;
  public static float FadeNextValue;
  /// <summary>
  /// Starts at -1 so that it differs from any alpha on the first update.
  /// </summary>
  public static float LastFadeValue = -1f;
  public static float FadeValue = 1f;
  public static float CurrentFadeTimePeriod;
  public static Material FadeMaterial;  

  public static void InstantiateFadeScreen()
  {
    FadeScreenEntity = InterfaceHelpers.InstantiateInterfacePlane("FadeScreen", Resources.Load("Materials/Interface/FadeScreen") as Material, false, new Color(0, 0, 0, 1), new Color(1, 1, 1, 1), false);
    // renderer.material gives the plane its own material instance, so changing its alpha affects
    // only the fade plane.
    FadeMaterial = FadeScreenEntity.tPlane.renderer.material;
  }

  public static void UpdateFadeScreen()
  {
    // Per-frame rate, for example about 0.033 for a 0.5-second period at 60 fps. A zero period
    // makes it infinite.
    float reverseTime = Time.deltaTime / CurrentFadeTimePeriod;
    FadeValue = Helpers.SlowlySetBase(FadeValue, FadeNextValue, reverseTime);  
    bool fadeScreenActive = FadeValue > 0;
    if (Helpers.LastNotEqualCurrent<float>(ref LastFadeValue, FadeValue))
    {
      FadeMaterial.color = new Color(FadeMaterial.color.r, FadeMaterial.color.g, FadeMaterial.color.b, FadeValue);
      if (FadeScreenEntity.tPlane.gameObject.activeSelf != fadeScreenActive)
      {
        FadeScreenEntity.tPlane.gameObject.SetActive(fadeScreenActive);
      }
    }
    if (fadeScreenActive)
    {
      InterfaceHelpers.UpdateInterfacePlane(FadeScreenEntity.tPlane, new Vector2(0.5f, 0.5f), new Vector2(1, 1), 1);    
    }
  }
}
