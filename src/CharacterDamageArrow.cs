/*
 * Shows an on-screen arrow toward the creature CharacterDamage last found close, fading with the
 * damage flag. While the arrow is visible, it is placed on a small circle around the screen centre
 * and turned by the creature's bearing in the LookX frame.
 */
using UnityEngine;
public class CharacterDamageArrow : MonoBehaviour//Стрелочка, указывающея, откуда исходит опасность
{
	public static float ArrowSize = 0.225f * 0.5f;
	public static float ArrowFadeTimePeriod = 0.25f;

	public static InterfaceHelpers.InterfacePlane Arrow;
    public static Color ArrowColor = new Color(1f, 1f, 1f, 1f);

	public static int ArrowCreatureN;//Номер существа, от которого нужно спастись



	public static void InstantiateCharacterDamageArrow()//Создать
	{
		Arrow = InterfaceHelpers.InstantiateInterfacePlane ("Arrow", Resources.Load ("Materials/Interface/Arrow") as Material, false, ArrowColor, new Color (1f, 1f, 1f, 1f), false);
	}

	public static void UpdateCharacterDamageArrow()
	{
		bool tempShow = CharacterDamage.CharacterGettingDamage;
		InterfaceHelpers.UpdateInterfacePlaneColorAAndInterfacePlaneActiveness (Arrow, tempShow, ArrowFadeTimePeriod, 1f);

		if (Arrow.tPlane.gameObject.activeSelf)
		{
			// Converting into LookX space makes the bearing relative to where the camera faces; x
			// is right and z is forward.
			Vector3 direction = CharacterLook.LookX.InverseTransformPoint (Creatures.CreatureUpdateObject[ArrowCreatureN].CreatureTransform.position).normalized;
			Vector2 flatDirection = new Vector2 (direction.x, direction.z).normalized;
			// A creature straight ahead has yaw 0, giving -45; one directly to the right gives 90
			// - 45 = 45.
			float angle = -45 + Quaternion.LookRotation(direction).eulerAngles.y;
			
			// A creature straight to the right gives (1, 0), putting the arrow at (0.5 +
			// ArrowSize, 0.5); the vertical offset is scaled by ResolutionAspect like the plane's
			// height.
			Vector2 Position = new Vector2(0.5f, 0.5f) + new Vector2(flatDirection.x, flatDirection.y * Interface.ResolutionAspect) * ArrowSize;
			InterfaceHelpers.UpdateInterfacePlane (Arrow.tPlane, Position, new Vector2 (ArrowSize, ArrowSize * Interface.ResolutionAspect), 3f);
			Arrow.tPlane.eulerAngles += new Vector3(0f, 0f, angle);
		}
	}
}
