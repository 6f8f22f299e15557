using UnityEngine;

public class SniperScope : MonoBehaviour
{
    public InterfaceHelpers.InterfacePlane t { get; set; }
    public Material m { get; set; }

    public GameObject[] objectsToDeactivate;
    void Start()
    {
        weapScript = gameObject.GetComponent<WeaponScript>();
        t = InterfaceHelpers.InstantiateInterfacePlane("SniperScope", Resources.Load("Materials/Interface/SniperScope") as Material, false, new Color(0, 0, 0, 1), new Color(1, 1, 1, 1), false);
        m = t.tMaterial;
        m.shader = Shader.Find("SniperScope");
    }
    WeaponScript weapScript;
    bool lastAimed = true;
    void Update()
    {
        if(Helpers.LastNotEqualCurrent(ref lastAimed, weapScript.aimed))
        {
            if(weapScript.aimed)
            {
                t.tPlane.gameObject.SetActive(true);
                for(int i = 0; i < objectsToDeactivate.Length; i++)
                {
                    objectsToDeactivate[i].SetActive(false);
                }
            }
            else
            {
                t.tPlane.gameObject.SetActive(false);
                for (int i = 0; i < objectsToDeactivate.Length; i++)
                {
                    objectsToDeactivate[i].SetActive(true);
                }
            }
        }
        if (weapScript.aimed)
        {
            InterfaceHelpers.UpdateInterfacePlane(t.tPlane, new Vector2(0.5f, 0.5f), new Vector2(1, 1), 10f);
            m.SetFloat("ResolutionAspect", Interface.ResolutionAspect);
        }
    }
}
