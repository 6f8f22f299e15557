/*
 * The missions of each location as the scene holds them; mission number = array index + 1.
 */
using UnityEngine;

[System.Serializable]
public class MissionInfo
{
    public Sprite iconSprite;
    public int targetHitCount;
    public float missionTime;
}

public class MissionsData : MonoBehaviour
{
    [System.Serializable]
    public class EnvironmentMissions
    {
        public MissionInfo[] missions;
    }

    #region Variables
    [SerializeField]
    private EnvironmentMissions[] environments = null;
    #endregion

    #region Public Methods
    public MissionInfo[] GetMissions(int environmentNumber)
    {
        return environments[environmentNumber - 1].missions;
    }
    #endregion
}
