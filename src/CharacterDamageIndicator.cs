/*
 * Draws a damage bar at the bottom centre of the screen with the "Indicator" shader. It shows only
 * on the Play screen once the first-run hints have been shown. Each frame it passes the damage
 * fraction and bar proportions to the material.
 */
using UnityEngine;
public class CharacterDamageIndicator : MonoBehaviour
{
	public static InterfaceHelpers.InterfacePlane Indicator;
	public static Color IndicatorColor = new Color(0f, 0f, 0f, 1f);
	public static Color IndicatorShadowColor = new Color(1f, 1f, 1f, 1f);

	public static void InstantiateIndicator()//Создать
	{
		Indicator = InterfaceHelpers.InstantiateInterfacePlane ("Indicator", Resources.Load ("Materials/Interface/Indicator") as Material, false, IndicatorColor, IndicatorShadowColor, false);
		// The shader is set after loading, so the material asset's own shader choice is
		// overridden.
		Indicator.tMaterial.shader = Shader.Find ("Indicator");
	}

	public static void UpdateIndicator()//Отрисовать
	{
		bool tempShow = TouchControllerVisualArrows.WasShown && Interface.CurrentScreen == Interface.Screens.Play;
		InterfaceHelpers.UpdateInterfacePlaneColorAAndInterfacePlaneActiveness (Indicator, tempShow, Interface.MenuElementsVisibilityTimePeriod, 1f);

		if (Indicator.tPlane.gameObject.activeSelf)
		{
		    float indSize = 0.25f;
		    float thickness = 0.05f;
		    InterfaceHelpers.UpdateInterfacePlane(Indicator.tPlane,
                new Vector2(0.5f, Interface.InterfaceOffset + thickness), new Vector2(indSize, thickness), 5f);

		    // damageK runs from 0 when unhurt to 1 at blackout; damage 2 with a maximum of 4 gives
		    // 0.5.
		    float damageK = CharacterDamage.CharacterCurrentDamage/Settings.CharacterMaxDamage;
		    // d is the bar's width-to-height ratio, 0.25 / 0.05 = 5.
		    Indicator.tMaterial.SetFloat("d", indSize / thickness);
		    Indicator.tMaterial.SetFloat("dk", damageK);
		    Indicator.tMaterial.SetFloat("ResolutionAspect", Interface.ResolutionAspect);
		}
	}
}
