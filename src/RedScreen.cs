/*
 * Draws a full-screen red overlay whose alpha eases toward 0.75 while CharacterDamage reports
 * damage and back to 0 otherwise, at a rate of deltaTime divided by 0.5 s. InstantiateRedScreen
 * must run before UpdateRedScreen. The overlay object is switched off whenever the alpha is
 * exactly 0 and is laid out every frame it is on.
 */
using UnityEngine;

public class RedScreen : MonoBehaviour
{
    public static InterfaceHelpers.InterfacePlane RedScreenEntity;

    public static float LastRedValue = -1;
    public static float RedValue = 0;
    public static float RedNextValue = 0;
    public static float RedScreenTimePeriod = 0.5f;
    public static float RedScreenMaxAlpha = 0.75f;

    public static Material RedScreenMaterial;

    public static void InstantiateRedScreen()
    {
        RedScreenEntity = InterfaceHelpers.InstantiateInterfacePlane("RedScreen", Resources.Load("Materials/Interface/RedScreen") as Material, false, new Color(0.5f, 0, 0, RedScreenMaxAlpha), new Color(1, 1, 1, 1), false);

        RedScreenMaterial = RedScreenEntity.tPlane.renderer.sharedMaterial;
    }
    public static void UpdateRedScreen()
    {
        if (CharacterDamage.CharacterGettingDamage)
        {
            RedNextValue = RedScreenMaxAlpha;
        }
        else
        {
            RedNextValue = 0;
        }

        RedValue = Helpers.SlowlySetBase(RedValue, RedNextValue, Time.deltaTime / RedScreenTimePeriod);

        bool b = (RedValue != 0);

        if (Helpers.LastNotEqualCurrent(ref LastRedValue, RedValue))
        {
            // Only the alpha changes; this writes the shared material, so every renderer using it
            // changes too.
            RedScreenMaterial.color = new Color(RedScreenMaterial.color.r, RedScreenMaterial.color.g, RedScreenMaterial.color.b, RedValue);
        }

        if ((RedScreenEntity.tPlane.gameObject.activeSelf != b))
        {
            RedScreenEntity.tPlane.gameObject.SetActive(b);
        }

        if (b)
        {
            InterfaceHelpers.UpdateInterfacePlane(RedScreenEntity.tPlane, new Vector2(0.5f, 0.5f), new Vector2(1, 1), 8f);
        }
    }
}
