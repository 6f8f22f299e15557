/*
 * Shows a full-screen scope overlay while the WeaponScript on the same object is aimed, hiding
 * objectsToDeactivate meanwhile and showing them again when aiming stops. Start creates the
 * overlay with the SniperScope shader, and each aimed frame lays out the plane and passes
 * Interface.ResolutionAspect to the shader.
 */
using UnityEngine;

public class SniperScope : MonoBehaviour
{
    public InterfaceHelpers.InterfacePlane ScopePlane { get; set; }
    public Material ScopeMaterial { get; set; }

    public GameObject[] objectsToDeactivate;
    void Start()
    {
        weapScript = gameObject.GetComponent<WeaponScript>();
        ScopePlane = InterfaceHelpers.InstantiateInterfacePlane("SniperScope", Resources.Load("Materials/Interface/SniperScope") as Material, false, new Color(0, 0, 0, 1), new Color(1, 1, 1, 1), false);
        ScopeMaterial = ScopePlane.tMaterial;
        ScopeMaterial.shader = Shader.Find("SniperScope");
    }
    WeaponScript weapScript;
    /// <summary>
    /// Starts true, the opposite of an unaimed weapon, so the first comparison differs unless the
    /// weapon begins aimed.
    /// </summary>
    bool lastAimed = true;
    void Update()
    {
        if(Helpers.LastNotEqualCurrent(ref lastAimed, weapScript.aimed))
        {
            if(weapScript.aimed)
            {
                ScopePlane.tPlane.gameObject.SetActive(true);
                for(int i = 0; i < objectsToDeactivate.Length; i++)
                {
                    objectsToDeactivate[i].SetActive(false);
                }
            }
            else
            {
                ScopePlane.tPlane.gameObject.SetActive(false);
                for (int i = 0; i < objectsToDeactivate.Length; i++)
                {
                    objectsToDeactivate[i].SetActive(true);
                }
            }
        }
        if (weapScript.aimed)
        {
            InterfaceHelpers.UpdateInterfacePlane(ScopePlane.tPlane, new Vector2(0.5f, 0.5f), new Vector2(1, 1), 10f);
            ScopeMaterial.SetFloat("ResolutionAspect", Interface.ResolutionAspect);
        }
    }
}
