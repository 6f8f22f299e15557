/*
 * Holds the audio sources and clips and plays named effects through a few shared sources,
 * reachable from other scripts through SharedController. Each start rotates the background track,
 * saved in PlayerPrefs.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {
	public AudioSource backgroundSource;
	public AudioSource musicSource;
	public AudioSource effectsSource;
	public AudioSource hitSource;
	public AudioSource countDownSource;
	public AudioSource effects2Source;
	public AudioSource missionCompleteSource;

	public AudioClip[] goatSounds;
	public AudioClip vehcleHitClip;
	public AudioClip impactClip;
	public AudioClip metalCollisionClip;
	public AudioClip woodCollisionClip;
	public AudioClip treeSound;
	public AudioClip cheerSound;
	public AudioClip carHitClip;
	public AudioClip shockClip;
	public AudioClip fallingLeavesClip;
	public AudioClip snowStormClip;
	public AudioClip sheepClip;
	public AudioClip boltClip;
	public AudioClip waterClip;
	public AudioClip timeIncrementSound;
	public AudioClip dinoStartingSound;
	public AudioClip missionCompleteClip;
	public AudioClip buttonClip;
	
	public AudioClip[] explosionSounds;
	public AudioClip[] audienceSounds;
	
	public AudioClip[] backgroundMusics;

	private static SoundManager sharedInstance;
	// Use this for initialization
	void Awake () {
		if (sharedInstance == null) {
			// The first instance wins; a later instance still plays music but is not returned by
			// SharedController.
			sharedInstance = this;
		}

		// The key reads 0 when unset. The index cycles 0, 1, 2, 3 and then back to 0, so at least
		// four tracks are needed; a stored 3 plays track 3 and saves 0.
		int count = PlayerPrefs.GetInt ("MusicKey");
		musicSource.clip = this.backgroundMusics [count];
		musicSource.Play ();
		count++;
		if (count > 3) {
			count = 0;
		}
		PlayerPrefs.SetInt ("MusicKey",count);
		PlayerPrefs.Save ();
	}
	void Start () {
	}

	public void PlayGoatMove(){
	}
	
	public void PlayCarHitClip(){
		// effects2Source is shared by several clips, so starting one cuts off whatever that source
		// was playing.
		effects2Source.clip = carHitClip;
		effects2Source.Play ();
	}
	
	public void PlayFallingLeavesClip(){
		effects2Source.clip = fallingLeavesClip;
		effects2Source.Play ();
	}
	
	public void PlayShockClip(){
		effects2Source.clip = shockClip;
		effects2Source.Play ();
	}
	
	public void PlaySnowClip(){
		effects2Source.clip = snowStormClip;
		effects2Source.Play ();
	}
	
	public void PlayMetalSound(){
		// hitSource is shared by most impact clips, so only the newest impact sound plays.
		hitSource.clip = metalCollisionClip;
		hitSource.Play ();
	}
	
	public void PlayImpactSound(){
		hitSource.clip = impactClip;
		hitSource.Play ();
	}
	
	public void PlayWoodSound(){
		hitSource.clip = woodCollisionClip;
		hitSource.Play ();
	}
	
	public void PlayVehicleSound(){
		hitSource.clip = vehcleHitClip;
		hitSource.Play ();
	}
	public void PlayTreeSound(){
		hitSource.clip = treeSound;
		hitSource.Play ();
	}
	public void PlayCheerSound(){
		hitSource.clip = cheerSound;
		hitSource.Play ();
	}
	public void PlayExplosionSound(){
		// Range with int arguments excludes the upper bound, so any element can be picked; the
		// array must not be empty.
		effects2Source.clip = explosionSounds [UnityEngine.Random.Range (0, explosionSounds.Length)];
		effects2Source.Play ();
	}
	public void PlayAudienceSound(){
		hitSource.clip = audienceSounds [UnityEngine.Random.Range (0, audienceSounds.Length)];
		hitSource.Play ();
	}

	public void PlayCountDownSound(){
		this.countDownSource.Play();
	}

	public void StopGoatMove(){
	}
	
	public void PlaySheepSound(){
		hitSource.clip = sheepClip;
		hitSource.Play ();
	}

	public void PlayWaterClip(){
		hitSource.clip = waterClip;
		hitSource.Play ();
	}

	public void PlayBoltClip(){
		hitSource.clip = boltClip;
		hitSource.Play ();
	}
	
	public void PlayTimeIncrementSound(){
		effects2Source.clip = timeIncrementSound;
		effects2Source.Play ();
	}
	public void PlayDinoStartingSound(){
		effects2Source.clip = dinoStartingSound;
		effects2Source.Play ();
	}
	
	void PlayRandomSound(){
		// The goat clip is picked at random and played on its own source, apart from hit and
		// effect sounds.
		this.effectsSource.clip = goatSounds [UnityEngine.Random.Range (0, goatSounds.Length)];
		this.effectsSource.Play ();
	}

	public void PlayMissionCompelteSound(){
		this.missionCompleteSource.clip = this.missionCompleteClip;
		this.missionCompleteSource.Play ();
	}

	public static void PlayButtonSound(){
		if (sharedInstance != null) {
			sharedInstance.effectsSource.PlayOneShot (sharedInstance.buttonClip);
		}
	}

	public static SoundManager SharedController(){
		return sharedInstance;
	}
}
