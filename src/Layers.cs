using UnityEngine;

public class Layers : MonoBehaviour
{
	public static LayerMask CharacterLayerMask;
	public static LayerMask TerrainLayerMask;
	public static LayerMask InterfaceLayerMask;
	public static LayerMask WeaponLayerMask;
	public static LayerMask BulletLayerMask;
	public static LayerMask CreatureLayerMask;
	public static LayerMask WoodLayerMask;
	public static LayerMask GrassLayerMask;
	public static LayerMask BushLayerMask;
	public static LayerMask RocksLayerMask;
	public static LayerMask StoneLayerMask;
	public static LayerMask MetalLayerMask;

	public static void LoadLayersData()
	{
		CharacterLayerMask = LayerMask.NameToLayer("Character");
		TerrainLayerMask = LayerMask.NameToLayer("Terrain");
		InterfaceLayerMask = LayerMask.NameToLayer("Interface");
		WeaponLayerMask = LayerMask.NameToLayer("Weapon");
		BulletLayerMask = LayerMask.NameToLayer("Bullet");
		CreatureLayerMask = LayerMask.NameToLayer("Creature");
		WoodLayerMask = LayerMask.NameToLayer("Wood");
		GrassLayerMask = LayerMask.NameToLayer("Grass");
		BushLayerMask = LayerMask.NameToLayer("Bush");
		RocksLayerMask = LayerMask.NameToLayer("Rocks");
		StoneLayerMask = LayerMask.NameToLayer("Stone");
		MetalLayerMask = LayerMask.NameToLayer("Metal");
	}
}
