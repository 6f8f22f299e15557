using UnityEngine;
public class WeaponScript : MonoBehaviour {
	public bool singleFire;
	//single fire - mean the player has to do some action to shot, otherwise - there is some gap between the shoots
	//entirely with no break while mouse button is down
	public float fireRate = 1f;
	//time between two weapon shots
	public float reloadTime = 2f;
	//time it takes to reload - mean the amount of time until the clip is filled with bullets again
	public float damage;

	public enum gunType {
		MACHINE_GUN,
		GRENADE_LAUNCHER,
		SHOTGUN
	}

	public gunType GunType;
	[System.Serializable]
	public class shotGun{
		public int fractions = 5;
		//the number of bullets to fractionate into one shot
		public float errorAngle = 3.0f;
		//fractionate error angle
	}
	
	[System.Serializable]
	public class GrenadeLauncher{
		public float shotDelay;	    
		//the amount of time the weapon hold grenade (delay) in a shot state - give time to aim til launch a grenade
		public int initialSpeed = 20;	    
		//the speed of the grenade on the start (force of the grenade shot) - can only be applied with shotDelay
		public int ammoCount = 20;
	}
	
	[System.Serializable]
	public class MachineGun{
		public float AimErrorAngle = 0;
		//AimErrorAngle - the more this value - the more deviation on the shot direction, max = 90
		public float NoAimErrorAngle = 3;
		//NoAimErrorAngle - the more this value - the more deviation on the shot direction, max = 90
	}

	[System.Serializable]
	public class AimVariables{
		public Vector3 aimPosition = Vector3.zero;
		//weapon default aim position (depends on the weapon model)
		public int toFov = 45;
		//the portion of the default player field of view to be zoomed (for scope purposes)
	}

	[System.Serializable]
	public class CameraShakeParameters{
		public float ShakingAmount = 5;
		public float TimePeriod = 0.5f;
	}

	public bool aimed { get; set; }
	//this variable signals the WeaponManager what weapon should be in the aiming state

	public bool UsesAim;
	//means the weapon can be aimed or not (some weapons - like grenade launchers - can not be aimed)
	public AimVariables Aim;
	//some variables describe the way the weapon behaves when being aiming
	public Transform firePoint;
	//firePoint - the position and the rotation of the shot
	public AudioClip fireSound, reloadSound, ReloaderSound;
	//fireSound - the sound of sources' shot
	//reloadSound - the sound of reloading the weapon
	public Transform projectile;
	//projectile - prefab of the projectile form of the weapon - bullet for machine gun and grenade for grenade launcher
	public bool FireAnimation;
	//whether the gun uses a fire animation

	public Transform Charger;
	//a Transform object that corresponds to the charger of the gun
	public Transform ChargerHand;
	//a Transform object that corresponds to a hand of the player, on which a charger is displaced
	public Vector3 ChargerReloadLocalPosition;
	//a Vector3 object that corresponds to a local position of the charger during the reload process (valid only if ChargerHand is null)
	public bool ChargerUsesSound;
	//true - if a charger uses some reload sound
	public Vector2 ChargerTurnOffPeriod;
	//Vector2 object that determines a period when the charger should be turned off during the reload process
	//(if only go.activeSelf == true during this period, this behaviour will be ignored)
	//valid only if (reloadTime > ChargerTurnOffPeriod.x && reloadTime < ChargerTurnOffPeriod.y )
	private bool ChargerSoundPlayed;
	//false - if the charger's sound hasn't been played in this reload yet
	//true - if otherwise
	private Vector3 ChargerBasePosition;
	//ChargerBasePosition - the local position of the charged in a quiescent state corresponding to the gun
	private Vector3 ChargerBaseRotation;
	//local rotation of the charger in a quiescent state corresponding to the gun
	private Transform ChargerAboveTransform;
	//a parent transform of the charger in a quiescent state
	public Vector2 ChargerAnimationStartAndEnd = new Vector2(0.25f,0.7f);
	//ChargerAnimationStartAndEnd - describes a period of the reloading time when the charger should move to the player's hand (ChargerHand) or to a ChargerReloadLocalPosition
	//valid only as an argument to the following statement: (reloadTime*ChargerAnimationStartAndEnd.x > 0 && reloadTime*ChargerAnimationStartAndEnd.x < reloadTime*ChargerAnimationStartAndEnd.y && reloadTime*ChargerAnimationStartAndEnd.y < reloadTime)
	public Transform Reloader;
	//a Transform component of the Handle of the gun (if an animation of this object should be played)
	public float ReloaderPositionAmplitude;
	//describes the amplitude of the object's oscillation
	public Vector2 ReloaderAnimationStartAndEnd = new Vector2(0.5f,0.8f);
	//ReloaderAnimationStartAndEnd - describes a period of the reloading time when the object should move driven with its animation valid only as
	//(arguments of a statement) -
	//0 < ReloaderAnimationStartAndEnd.x < ReloaderAnimationStartAndEnd.y <= 1
	//ReloaderAnimationStartAndEnd.x on the start time will be equal to reloadTime * ReloaderAnimationStartAndEnd.x
	//ReloaderAnimationStartAndEnd.y will end with the time reloadTime * ReloaderAnimationStartAndEnd.y
	public Vector2 ReloaderOneShotAnimationStartAndEnd;
	//ReloaderAnimationStartAndEnd - describes a period of the reloading time when the object should move driven with it's animation valid only as
	//(arguments of a statement) -
	//0 < ReloaderAnimationStartAndEnd.x < ReloaderAnimationStartAndEnd.y <= 1
	//ReloaderAnimationStartAndEnd.x on the start time will be equal to reloadTime * ReloaderAnimationStartAndEnd.x
	//ReloaderAnimationStartAndEnd.y will end with the time reloadTime * ReloaderAnimationStartAndEnd.y
	private bool ReloaderSoundActive;
	//true - if a charger's sound must be played
	//false - if otherwise
	private Vector3 ReloaderBasePosition;
	//the local position of the Reloader in the quiescent state
	private bool ShotAfterWeaponSelection; 
	//false - if a weapon position didn't change because it had been appointed (it means that if it appoints during the shot, the waiting ShotTime will be passed during the shot)
	//true - if a weapon position changed from a previous
	public bool UsesFireShake;
	//determines whether the gun should shake the camera while it is shooting
	public bool UsesMuzzleFlash;
	//whether the gun uses the Muzzle flash  that is supposed to appear once after 
	public bool UsesClips;
	//whether a gun uses a clip
	int bulletsLeft;

	public int bulletsPerClip = 40;
	//whole amount of bullets in a full-loaded clip
	public int clips = 15;
	//the spare bullets the player can wear; each reload moves into the clip what it lacks, as far as they go
	public shotGun ShotGun;
	public GrenadeLauncher grenadeLauncher;
	public MachineGun machineGun;
	public CameraShakeParameters cameraShakeParameters;
	public// true - if the weapon got the fire status
	bool fire{ get; set;}
	public// false - if the weapon isn't in the ongoing reload process
	//true - if otherwise
	bool isReload{ get; set;}
	public// acting as a quiescent position and rotation that the weapon will have if player is in normal postion (not running)
	Vector3 defaultPosition{ get; set;}
	public// where the weapon will be faced if there is no aim
	Vector3 defaultRotation{ get; set; }
	public//during the reload process controls
	//whether it's time to make a shot
	float fireTimer{ get; set;}
	public//during the reload process controls
	//whether it's time to stop reloading the weapon
	float reloadTimer{ get; set;}

	public//stores the amount of time since the grenade launcher is being aimed
	float GrenadeLauncherDelayTimer{ get; set;}
	public//if true the timer for a GrenadeLauncherDelayTimer is being incremented in each frame
	bool GrenadeLauncherDelayTimerActive{ get; set; }


	public//indicates the amount of error in the aim of the gun
	float errorAngle{ get; set; }

	WeaponAnimation weaponAnimation;
	//helper component that draws the weapon with animation
	Transform mainCameraT, t; 
	//transform of the main camera and the weapon (for imporvement the performance we got rid of *.transform)
	public AudioSource ChargerAudioSource{ get; set; }
	public AudioSource ReloaderAudioSource{ get; set; }
	AudioSource FireAudioSource;
	//AudioSources could not be located somewhere near the objects they are connected with (every 3d position isn't suitable)
	AudioSource InstantiateAudioSource(Transform t)
	{
		AudioSource NewAudioSource =t.gameObject.AddComponent<AudioSource>();
		NewAudioSource.rolloffMode = AudioRolloffMode.Linear;
		NewAudioSource.playOnAwake = false;
		return NewAudioSource;
	}
	void Awake(){
		//setting local variables
		t = transform;
		weaponAnimation = this.gameObject.GetComponentInChildren<WeaponAnimation>();
		if (UsesClips){
			bulletsLeft = bulletsPerClip;
		}
		mainCameraT = Camera.main.transform;

		if (Charger != null){
			if (ChargerHand != null){
				ChargerAboveTransform = Charger.parent;
				ChargerBaseRotation = Charger.localEulerAngles;
			}
			ChargerBasePosition = Charger.localPosition;
			if (ChargerUsesSound){
				ChargerAudioSource = InstantiateAudioSource(Charger);
			}
		}
		
		if (Reloader != null){
			ReloaderBasePosition = Reloader.localPosition;
			if (ReloaderSound){
				ReloaderAudioSource = InstantiateAudioSource(Reloader);
			} 
		}

		FireAudioSource = InstantiateAudioSource (firePoint);
	}
	
	public bool CanBeReloaded(){
		bool result=false;
		if (GunType == gunType.MACHINE_GUN || GunType == gunType.SHOTGUN)
			result=true;
		return result;
	}

	public void Reload () {
		//equate the weapon's status to reload status
		if ((UsesClips && bulletsLeft < bulletsPerClip)||(GunType == gunType.GRENADE_LAUNCHER && grenadeLauncher.ammoCount > 0)){
			isReload = true;
			if (ChargerSoundPlayed)
				ChargerSoundPlayed = false;
			if (weaponAnimation){
				bool UsesReloadMiddle = weaponAnimation.UsesReloadMiddle && GunType == gunType.MACHINE_GUN;
				int reloadRounds=0;
				float reloadDuration=reloadTime;
				if (UsesReloadMiddle){
					int missingBullets = bulletsPerClip - bulletsLeft;
					reloadRounds = missingBullets;
					reloadDuration = reloadTime * missingBullets;
				}
				weaponAnimation.Reloading(reloadDuration,reloadRounds);
			}
		}
	}
	public void Fire () {
		//equate the weapon's status to the fireing mode
		if (!isReload){
			fire = true;
			if (ShotAfterTakeIn)
				ShotAfterTakeIn = false;
		}
	}
	
	public void AimWeapon(){
		if (!isReload){
			//invert the aiming mode
			aimed = !aimed;
		}
	}
	void Update(){
		Aiming ();
		if (singleFire){
			if ((!isReload)&&(!ShotAfterTakeIn)){
				fireTimer += Time.deltaTime;
			}
			if ((GunType == gunType.GRENADE_LAUNCHER)&&(grenadeLauncher.shotDelay > 0)){
				if (GrenadeLauncherDelayTimerActive){
					GrenadeLauncherDelayTimer += Time.deltaTime;
				}
			} else {
				if (GrenadeLauncherDelayTimer != 0){
					GrenadeLauncherDelayTimer = 0;
					GrenadeLauncherDelayTimerActive = false;
				}
			}
			if (ChargerTurnOffPeriod != default(Vector2)){
				bool flag = ((fireTimer < fireRate*ChargerTurnOffPeriod.x)||(fireTimer > fireRate*ChargerTurnOffPeriod.y));
				GameObject go = Charger.gameObject;
				if (go.activeSelf != flag){
					go.SetActive(flag);
				}
			}
			if ((Reloader != null) && (ReloaderPositionAmplitude != 0)){
				if ((ReloaderOneShotAnimationStartAndEnd != default(Vector2)) && (fireTimer >= ReloaderOneShotAnimationStartAndEnd.x)){
					float fullDuration = (ReloaderOneShotAnimationStartAndEnd.y - ReloaderOneShotAnimationStartAndEnd.x);
					float halfDuration = fullDuration * 0.5f;
					if (ReloaderSoundActive){
						ReloaderSoundActive= false;
						if (ReloaderSound)
							PlaySound(ReloaderSound,ReloaderAudioSource);
					}
					float lerpVariable = Time.deltaTime/halfDuration;
					if (fireTimer < ReloaderOneShotAnimationStartAndEnd.x + halfDuration){
						Reloader.localPosition = Vector3.Lerp(Reloader.localPosition,ReloaderBasePosition+new Vector3(0,0,-ReloaderPositionAmplitude),lerpVariable);
					} else {
						Reloader.localPosition = Vector3.Lerp(Reloader.localPosition,ReloaderBasePosition,lerpVariable);
					}
				}
			}
		}
		WeaponUpdate ();
	}
	void WeaponUpdate ()
	{	
		if ((!isReload) && (UsesClips) && (clips > 0) && (bulletsLeft == 0)){
			//make the reload process if there are clips left and the magazine is empty
			Reload();
		}
		if ((fire) && (!isReload)){
			//if the weapon got the fire status and it's not in the state of reload	proceed fire	
			WeaponFire();
		}
		if ((GunType == gunType.GRENADE_LAUNCHER) && (grenadeLauncher.ammoCount > 0)
		    &&(GrenadeLauncherDelayTimerActive)	&& (GrenadeLauncherDelayTimer > grenadeLauncher.shotDelay)){
			GrenadeLauncherDelayTimerActive = false;
			GrenadeLauncherDelayTimer = 0;
			InstantiateGrenadeLauncherProjectile();
		}
		if (isReload){
			
			if (Charger != null){
				if (ChargerTurnOffPeriod != default(Vector2)){
					bool flag = ((reloadTimer < reloadTime*ChargerTurnOffPeriod.x)||(reloadTimer > reloadTime*ChargerTurnOffPeriod.y));
					GameObject go = Charger.gameObject;
					if (go.activeSelf != flag){
						go.SetActive(flag);
					}
				}
				float ReloadChargerEnd = reloadTime*ChargerAnimationStartAndEnd.y;
				bool ChargerInhand = (reloadTimer > ReloadChargerEnd);
				if (!ChargerInhand){
					if (reloadTimer > reloadTime*ChargerAnimationStartAndEnd.x){
						if (ChargerHand != null){
							if (Charger.parent != ChargerHand){
								Charger.parent = ChargerHand;
							}
						} else if (ChargerReloadLocalPosition != default(Vector3)){
							float startChargerMove = reloadTime*ChargerAnimationStartAndEnd.x;
							float left1 = reloadTime - startChargerMove;
							float left2 = left1 - reloadTime*(1f - ChargerAnimationStartAndEnd.y);
							float coef = left1 / left2;
							float lerpVariable = (reloadTimer - startChargerMove)*coef / left2;
							Charger.localPosition = Vector3.Lerp(Charger.localPosition,ChargerReloadLocalPosition,lerpVariable);
						}
						if (!ChargerSoundPlayed){
							ChargerSoundPlayed = true;
							if (ChargerUsesSound){
								PlaySound (reloadSound,ChargerAudioSource);
									
							}
						}
					} 
				} else {
					float lerpVariable = (reloadTimer - ReloadChargerEnd)/(reloadTime - ReloadChargerEnd);
					if (ChargerHand != null){
						if (Charger.parent != ChargerAboveTransform){
							Charger.parent = ChargerAboveTransform;
						}
						Charger.localRotation = Quaternion.Lerp(Charger.localRotation,Quaternion.Euler(ChargerBaseRotation),lerpVariable);
					}
					Charger.localPosition = Vector3.Lerp(Charger.localPosition,ChargerBasePosition,lerpVariable);
				}
			}

			if ((Reloader != null) && (ReloaderPositionAmplitude != 0)){
				float startReloaderTranslation = reloadTime*ReloaderAnimationStartAndEnd.x;
				if (reloadTimer >= startReloaderTranslation){
					float duration = (ReloaderAnimationStartAndEnd.y - ReloaderAnimationStartAndEnd.x)*reloadTime;
					float halfDuration = duration * 0.5f;
					float lerpVariable = Time.deltaTime/halfDuration;
					if (reloadTimer < startReloaderTranslation + halfDuration){
						Reloader.localPosition = Vector3.Lerp(Reloader.localPosition,ReloaderBasePosition+new Vector3(0,0,-ReloaderPositionAmplitude),lerpVariable);
					} else {
						if (ReloaderSoundActive){
							ReloaderSoundActive= false;
							if (ReloaderSound)
								PlaySound(ReloaderSound,ReloaderAudioSource);
						}
						Reloader.localPosition = Vector3.Lerp(Reloader.localPosition,ReloaderBasePosition,lerpVariable);
					}
				}
			}

			if (ReloadTimerUpdated()){
				//if reload timer tells that it's time to stop reloading
				//cleaning of the magazine
				if ((UsesClips) && (clips > 0)){
					int MissingBullets = bulletsPerClip - bulletsLeft;
					if (clips > MissingBullets)
					{
						bulletsLeft = bulletsLeft + MissingBullets;
						clips = clips - MissingBullets;
					} else {
						bulletsLeft = bulletsLeft + clips;
						clips = 0;
					}
				}
				
				if (Charger != null){
					if (ChargerHand != null){
						Charger.parent = ChargerAboveTransform;
						Charger.localEulerAngles = ChargerBaseRotation;
					}
					if ((ChargerHand != null)||(ChargerReloadLocalPosition != default(Vector3))){
						Charger.localPosition = ChargerBasePosition;
					}
					ChargerSoundPlayed = false;
				}
				
				if (Reloader != null && ReloaderPositionAmplitude != 0){
					Reloader.localPosition = ReloaderBasePosition;
					ReloaderSoundActive = true;
				}
				//say there are no reloading was made and we can use the weapon
				isReload = false;
			}
		}
	}

	void InstantiateGrenadeLauncherProjectile(){
		Transform tr = ((GameObject)Instantiate (projectile.gameObject, firePoint.position, firePoint.rotation)).transform;
		tr.rigidbody.velocity = t.TransformDirection (new Vector3(0, 0, grenadeLauncher.initialSpeed));
		grenadeLauncher.ammoCount--;
	}

	bool ReloadTimerUpdated () {
		//make a time shot while the player is reloading and 
		//if reload period (some additional modifications could be included according the moving state) was overtaken return true
		bool ReloadTimeOvertaken=false;
		//returns true if it's time to stop reloading
		reloadTimer += Time.deltaTime;
		int MissingBullets = bulletsPerClip - bulletsLeft;
		float ReloadDuration=weaponAnimation && weaponAnimation.UsesReloadMiddle && GunType == gunType.MACHINE_GUN ? reloadTime * MissingBullets : reloadTime;
		if (reloadTimer > ReloadDuration){
			reloadTimer = 0;
			ReloadTimeOvertaken = true;
		}
		return ReloadTimeOvertaken;
	}
	
	bool FireTimerUpdated(){
		//make a time shot while the player is pressing the fire button
		//if reload period was overtaken return true
		bool FireTimeOvertaken=false; 
		//returns true if it's time to proceed shot
		fireTimer += Time.deltaTime;
		if (fireTimer > fireRate){
            fireTimer = 0;
			FireTimeOvertaken = true;
		}
		return FireTimeOvertaken;
	}

	void WeaponFire () {
		//trying to proceed a weapon fire
		if (((UsesClips)&&(bulletsLeft > 0)) ||
						((GunType == gunType.GRENADE_LAUNCHER) && (grenadeLauncher.ammoCount > 0))){
			if (
						(singleFire && (ShotAfterWeaponSelection || ((!isReload) && (fireTimer >= fireRate))))
						||
						(!singleFire && FireTimerUpdated())
						){
				//if is time to proceed shot:
				fireTimer=0;
				ShotAfterWeaponSelection = false;
				if (ChargerSoundPlayed){
					ChargerSoundPlayed = false;
				}
				if (!ReloaderSoundActive){
					ReloaderSoundActive = true;
				}
				if ((GunType == gunType.GRENADE_LAUNCHER)&&(grenadeLauncher.shotDelay > 0)){
					GrenadeLauncherDelayTimerActive = true;
				}
				OneShot();
				//make sure the camera will be shaken by the fire
				CameraShake.FireK = 1;
				CameraShake.FireTimePeriod = cameraShakeParameters.TimePeriod;
				CameraShake.FireShakingAmount = cameraShakeParameters.ShakingAmount * ((aimed)?0.5f:1);
			}
		}
	}
	void PlaySound(AudioClip s, AudioSource a){
		a.clip = s;
		Helpers.PlaySoundWithRandomPitch (a);
	}
	void OneShot () {
		if (weaponAnimation && FireAnimation){
			weaponAnimation.FireAnimation();
		}
		firePoint.LookAt(GetCenterOfScreen());
		if (GunType == gunType.SHOTGUN)
        {
		    Quaternion tmp = firePoint.rotation;
		    for (int i=0;i<ShotGun.fractions;i++)
			{
				firePoint.rotation=Quaternion.Euler(Random.insideUnitSphere * ShotGun.errorAngle) * tmp; 
            Transform BulletTransform = ((GameObject) Instantiate (projectile.gameObject, firePoint.position, firePoint.rotation)).transform;
				if (BulletTransform)
                {
					BulletTransform.GetComponent<Bullet> ().damage = damage;
				}
			}
			firePoint.rotation=tmp;
			shotGunSmoke();
		}	
		if (GunType == gunType.GRENADE_LAUNCHER){
			if (grenadeLauncher.shotDelay <= 0){
				InstantiateGrenadeLauncherProjectile();
			}
			if (grenadeLauncher.shotDelay <= 0){ 
				Reload();
			}
		}
		if (GunType == gunType.MACHINE_GUN)
        {
			Quaternion tmp = firePoint.rotation;
			firePoint.rotation=Quaternion.Euler(Random.insideUnitSphere * errorAngle) * tmp;
		Transform BulletTransform = ((GameObject) Instantiate (projectile.gameObject, firePoint.position, firePoint.rotation)).transform;
			BulletTransform.GetComponent<Bullet> ().damage = damage;
			firePoint.rotation=tmp;
			if (UsesMuzzleFlash){
				machineGunMuzzleFlash();
			}
		}
		if (UsesClips){
			bulletsLeft--;
		}
		if (fireSound){
			PlaySound(fireSound,FireAudioSource);
		}
	}

	float explosionTimeout = 1.0f;

	void machineGunMuzzleFlash(){
        Transform MuzzleFlash = ((GameObject)Instantiate(Main.ShootExplosionPrefab)).transform;
		MuzzleFlash.eulerAngles = t.eulerAngles;
		MuzzleFlash.position = firePoint.position;
		MuzzleFlash.parent = firePoint;
		Destroy(MuzzleFlash.gameObject,explosionTimeout);
	}
	void shotGunSmoke(){
        Transform MuzzleFlash = ((GameObject)Instantiate(Main.ShootSmokeExplosionPrefab)).transform;
		MuzzleFlash.eulerAngles = t.eulerAngles;
		MuzzleFlash.position = firePoint.position;
		MuzzleFlash.parent = firePoint;
		Destroy(MuzzleFlash.gameObject,explosionTimeout);
	}
	void Aiming () {
		aimed = UsesAim && aimed && !isReload;
		if (aimed){
			errorAngle = machineGun.AimErrorAngle;
		} else {
			errorAngle = machineGun.NoAimErrorAngle;
		}
	}

	bool ShotAfterTakeIn = false;
	//equals true if the player wanted to proceed a shot while the weapon was taking in
	//valid only if singleFire == true
	void selectWeapon () {
		//take in withdrawn weapon with animation
		if (weaponAnimation){
			weaponAnimation.takeIn();
		}
		ShotAfterTakeIn = true;
		ShotAfterWeaponSelection = true;
	}

	void deselectWeapon () {
		//take out weapon and deselect it
		isReload = false;
		fireTimer = 0;
		reloadTimer = 0;
		ShotAfterWeaponSelection = false;
		aimed = false;
		if (weaponAnimation){
			weaponAnimation.takeOut();
		}
	}
	Vector3 GetCenterOfScreen(){
		Vector3 result = mainCameraT.position + mainCameraT.forward * 100;
		//100 -  it can be any value - a camera's drawing distance i think
		return result;
	}
}
