// Stand-in for NGUI's widgets (the package is not here): UILabel keeps the text the scripts set, for
// the host to print; UIImageButton is only held in fields by the scripts.
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text = "";
}

public class UIImageButton : MonoBehaviour { }
