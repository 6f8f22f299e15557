/*
 * Finds the first entry whose type matches and restarts its object. A type with no entry, or an
 * entry with a null object, does nothing.
 */
using UnityEngine;

public class PlayerEffectsManager : KTMonoBehaviour
{
    [SerializeField] private EffectInfo[] effectsInfo;

    public void PlayEffect(EffectType effectType)
    {
        GameObject effectGO = null;
        for (int i = 0; i < effectsInfo.Length; i++)
        {
            if (effectsInfo[i].effectType == effectType)
            {
                effectGO = effectsInfo[i].effectObj;
                break;
            }
        }

        if(effectGO != null)
        {
            // Switching it off first makes OnEnable run again, so an effect that is already active
            // restarts.
            effectGO.gameObject.SetActive(false);
            effectGO.gameObject.SetActive(true);
        }
    }
}

[System.Serializable]
public class EffectInfo
{
    public EffectType effectType;
    public GameObject effectObj;
}
