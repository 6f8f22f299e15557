/*
 * Resolves named layers into static fields once, through LoadLayersData. NameToLayer returns a
 * layer index, so each LayerMask holds that index and not a bit mask, which is why
 * InterfaceHelpers can assign InterfaceLayer directly to GameObject.layer. A name not defined in
 * the project gives -1.
 */
using UnityEngine;

public class Layers : MonoBehaviour
{
	public static LayerMask CharacterLayer;
	public static LayerMask TerrainLayer;
	public static LayerMask InterfaceLayer;
	public static LayerMask WeaponLayer;
	public static LayerMask BulletLayer;
	public static LayerMask CreatureLayer;
	public static LayerMask WoodLayer;
	public static LayerMask GrassLayer;
	public static LayerMask BushLayer;
	public static LayerMask RocksLayer;
	public static LayerMask StoneLayer;
	public static LayerMask MetalLayer;

	public static void LoadLayersData()
	{
		CharacterLayer = LayerMask.NameToLayer("Character");
		TerrainLayer = LayerMask.NameToLayer("Terrain");
		InterfaceLayer = LayerMask.NameToLayer("Interface");
		WeaponLayer = LayerMask.NameToLayer("Weapon");
		BulletLayer = LayerMask.NameToLayer("Bullet");
		CreatureLayer = LayerMask.NameToLayer("Creature");
		WoodLayer = LayerMask.NameToLayer("Wood");
		GrassLayer = LayerMask.NameToLayer("Grass");
		BushLayer = LayerMask.NameToLayer("Bush");
		RocksLayer = LayerMask.NameToLayer("Rocks");
		StoneLayer = LayerMask.NameToLayer("Stone");
		MetalLayer = LayerMask.NameToLayer("Metal");
	}
}
