/*
 * Each physics step, animates the camera and the weapon holder Main.wm around poses captured in
 * Start. Effects are a walking bob scaled by MoveK, a rotation shake while FireK is above 0, an
 * explosion shake while ExplosionK is above 0 and FireK is 0, and easing back to rest otherwise.
 * FireK and ExplosionK only decay here, so any positive value starts a shake that fades.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    /// <summary>
    /// Recomputed every step; it is 0 while touching anything other than terrain.
    /// </summary>
    public static float MoveK;
    float MoveTimer;

    public static float FireShakingAmount;
    public static float FireTimePeriod;
    public static float FireK;
    float FireTimer;

    public static float ExplosionShakingAmount = 3;
    public static float ExplosionTimePeriod = 0.1f;
    public static float ExplosionFullTimePeriod = 1.5f;
    public static float ExplosionK;
    float ExplosionTimer;

    float MoveShakingAmount = 0.1f;
    float MoveTimePeriod = 0.05f;
    Transform t;
    Vector3 PositionMidpoint;
    Vector3 RotationMidpoint;
    Transform CharacterTransform;
    Vector3 CharacterTransformPositionMidpoint;
    Vector3 CharacterTransformRotationMidpoint;
    float CharacterShakingAmountMultiplier = 5;
    float CharacterForearmShakingAmountMultiplier = 3;
    float DefaultFov;    
    Vector3 CurrentAimPosition;
    float CurrentAimFov;
        
    void Start()
    {        
        t = transform;
        PositionMidpoint = t.localPosition;
        RotationMidpoint = t.localEulerAngles;
        CharacterTransform = Main.wm.transform;
        CharacterTransformPositionMidpoint = CharacterTransform.localPosition;
        CharacterTransformRotationMidpoint = CharacterTransform.localEulerAngles;
        // Takes whatever field of view the camera has when Start runs; after SetupCamera, that is
        // 40.
        DefaultFov = Camera.main.fieldOfView;
    }

    void FixedUpdate()
    {
        WeaponScript ws = Main.wm.allWeapons[Main.wsn];        
        int collided = Main.cCharacterCollisionUpdate.Collided;
        // A value of -1 means there is no current collision.
        if ((collided == -1) || (collided==Layers.TerrainLayer)) MoveK = CharacterMovement.GetCurrentSummaryMovementKAmplitude();
        else MoveK = 0;                
        if (ws.aimed)
        {
            CurrentAimPosition = ws.Aim.aimPosition;
            CurrentAimFov = ws.Aim.toFov;
        }
        else
        {            
            CurrentAimPosition = ws.defaultPosition;
            CurrentAimFov = DefaultFov;
        }
        // In FixedUpdate, Time.deltaTime is the fixed step. For example, a 0.02 s step with a 0.2
        // s AimTimePeriod closes 10% of the remaining field-of-view gap each step.
        float f = Time.deltaTime / Main.AimTimePeriod;
        Camera.main.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView, CurrentAimFov, f);
        // Adds a pitch offset of 10 while reloading and the reload timer is under 75% of
        // reloadTime; it is applied only in the idle rotation branch below.
        float WeaponReloadShakingAmount = ws.isReload && (ws.reloadTimer < ws.reloadTime * 0.75f) ? 10 : 0;
        if (MoveK>0)
        {
            // A higher MoveK shortens the bob period: at MoveK 0.5, the 0.05 s period becomes 0.1
            // s.
            MoveTimer += Time.deltaTime/(MoveTimePeriod/MoveK);
            // The vector given to GetCosSinWave weights the vertical axis five times the
            // horizontal; the character bob cc is a tenth of this.
            Vector2 c = Helpers.GetCosSinWave(new Vector2(0.2f, 1) * MoveShakingAmount*MoveK, MoveTimer);
            Vector2 cc = c * 0.1f;
            // Weapon sway and sideways offset apply only while no fire shake is active.
            Vector2 cc1 = FireK <= 0 ? new Vector2(0, -50 * MoveK) + Helpers.GetCosSinWave(new Vector2(1, 0.25f) * 10 * MoveK, MoveTimer) : new Vector2(0, 0);
            // At MoveK 0.5, this x term cancels CurrentAimPosition.x exactly.
            Vector2 a = FireK <= 0 ? new Vector2(-CurrentAimPosition.x * 2 * MoveK, 0) + Helpers.GetCosSinWave(new Vector2(1, 0.5f) * 0.1f * MoveK, MoveTimer) : new Vector2(0, 0);
            Vector3 cm = new Vector3(PositionMidpoint.x + c.x, PositionMidpoint.y + c.y, PositionMidpoint.z);
            Vector3 cam = new Vector3(CharacterTransformPositionMidpoint.x+ cc.x, CharacterTransformPositionMidpoint.y+ cc.y, CharacterTransformPositionMidpoint.z);
            Vector3 cAimPosition = CurrentAimPosition + new Vector3(CharacterTransformPositionMidpoint.x+ a.x, CharacterTransformPositionMidpoint.y + a.y, 0);
            Vector3 crm = new Vector3(CharacterTransformRotationMidpoint.x+cc1.x,CharacterTransformRotationMidpoint.y+cc1.y, CharacterTransformRotationMidpoint.z);
            // Lerp clamps its factor to 1: with a 0.02 s step the factor is 0.4, and any step of
            // 0.05 s or more snaps straight to the target.
            float lp = Time.deltaTime / (MoveTimePeriod);            
            t.localPosition = Vector3.Lerp(t.localPosition, cm, lp);
            CharacterTransform.localPosition = Vector3.Lerp(CharacterTransform.localPosition, cam, lp);
            ws.transform.localPosition = Vector3.Lerp(ws.transform.localPosition, cAimPosition, lp);            
            ws.transform.localRotation = Quaternion.Lerp(ws.transform.localRotation, Quaternion.Euler(crm), lp);            
        }
        else
        {
            // Resetting the phase makes the next bob start from the beginning of the wave.
            if (MoveTimer != 0) MoveTimer = 0;
            float lp = Time.deltaTime / 0.1f;
            t.localPosition = Vector3.Lerp(t.localPosition,PositionMidpoint,lp);            
            CharacterTransform.localPosition = Vector3.Lerp(CharacterTransform.localPosition, CharacterTransformPositionMidpoint, lp);
            ws.transform.localPosition = Vector3.Lerp(ws.transform.localPosition, CurrentAimPosition, lp);
            ws.transform.localRotation = Quaternion.Lerp(ws.transform.localRotation, Quaternion.Euler(ws.defaultRotation), lp);
        }
        float FireTdc = Time.deltaTime / FireTimePeriod;
        // FireK decays toward 0 through Helpers.SlowlySetBase with step FireTdc, and FireTimer
        // advances at the same rate.
        FireK = Helpers.SlowlySetBase(FireK, 0, FireTdc);
        if (FireK > 0)
        {
            FireTimer += FireTdc;
            if (ws.UsesFireShake)
            {
                Vector2 c = Helpers.GetCosSinWave(new Vector2(1, 0.2f) * FireShakingAmount, FireTimer);
                Vector2 crs = c * ws.cameraShakeParameters.ShakingAmount;
                // The forearm wave cycles with fireRate, plus reloadTime for single-shot weapons.
                // It is driven by Time.time, so it does not restart between bursts.
                Vector2 crsf = (Helpers.GetCosSinWave(new Vector2(1, 0.2f), Time.time * (1.0f / (ws.singleFire ? ws.fireRate + ws.reloadTime : ws.fireRate)) * 2) * CharacterForearmShakingAmountMultiplier) * ws.cameraShakeParameters.ShakingAmount;

                Vector3 crm = new Vector3(RotationMidpoint.x + c.x, RotationMidpoint.y + c.y, RotationMidpoint.z);
                Vector3 crcrm = new Vector3(CharacterTransformRotationMidpoint.x + crs.x + crsf.x, CharacterTransformRotationMidpoint.y + crs.y + crsf.y, CharacterTransformRotationMidpoint.z);
                t.localRotation = Quaternion.Lerp(t.localRotation, Quaternion.Euler(crm), FireTdc);
                CharacterTransform.localRotation = Quaternion.Lerp(CharacterTransform.localRotation, Quaternion.Euler(crcrm), FireTdc);
            }
        }
        else
        {
            if (FireTimer != 0) FireTimer = 0;
            // Explosion decay advances only while there is no fire shake, so firing pauses it.
            ExplosionK = Helpers.SlowlySetBase(ExplosionK,0,Time.deltaTime/ExplosionFullTimePeriod);
            if (ExplosionK > 0)
            {
                // The wobble slows as ExplosionK fades, and the character rotation receives five
                // times the camera amplitude.
                ExplosionTimer += Time.deltaTime / (ExplosionTimePeriod / ExplosionK);
                Vector2 c = Helpers.GetCosSinWave(new Vector2(1, 0.2f) * ExplosionShakingAmount * ExplosionK, ExplosionTimer);                
                Vector2 cc1 = c*CharacterShakingAmountMultiplier;
                Vector3 crm = new Vector3(RotationMidpoint.x+c.x, RotationMidpoint.y + c.y, RotationMidpoint.z);
                Vector3 crcrm=new Vector3(CharacterTransformRotationMidpoint.x+cc1.x, CharacterTransformRotationMidpoint.y+cc1.y, CharacterTransformRotationMidpoint.z);                
                float lp = Time.deltaTime / (ExplosionTimePeriod);
                t.localRotation = Quaternion.Lerp(t.localRotation, Quaternion.Euler(crm), lp);
                CharacterTransform.localRotation = Quaternion.Lerp(CharacterTransform.localRotation, Quaternion.Euler(crcrm), lp);
            }
            else
            {
                if (ExplosionTimer != 0) ExplosionTimer = 0;
                // At rest, rotations ease back over about 0.2 s, with the reload pitch added to
                // the character's rest rotation.
                float lp = Time.deltaTime / 0.2f;
                t.localRotation = Quaternion.Lerp(t.localRotation, Quaternion.Euler(RotationMidpoint), lp);
                CharacterTransform.localRotation = Quaternion.Lerp(CharacterTransform.localRotation, Quaternion.Euler(CharacterTransformRotationMidpoint+new Vector3(WeaponReloadShakingAmount,0,0)), lp);
            }
        }        
    }
}
