/*
 * Runs one round of play. Start sets the round's time and bomb allowance from defaults, purchases
 * and mission data; Update reads the keys and counts the clock down; the joystick and button
 * callbacks drive the goat through GoatController. The loading label also acts as a gate: while it
 * is active, the timer does not run and most joystick movement is ignored. Bomb placement stays
 * locked by canPlaceBomb until the placed bomb calls TogglePlaceBomb. Other scripts reach this
 * instance through SharedController, which Awake sets.
 */
using UnityEngine;
using System.Collections;

public class GameController : MonoBehaviour 
{
	[HideInInspector] public bool isUsingControls;

	public UILabel scoreLabel;
	public UILabel timeLabel;
	public UILabel msgLabel;
	public UILabel bonusLabel;
	public UILabel cheerLabel;
	public UILabel loadingLabel;
	public UILabel countingLabel;

	public GameObject explosionEffect;
	public GameObject goatBomb;
	public GameObject coinsSprite;

	/// <summary>
	/// Set by the first instance to wake. Later instances leave it unchanged, so SharedController
	/// returns that first one.
	/// </summary>
	private static GameController sharedInstance = null;

	/// <summary>
	/// Seconds left in the round. UpdateTime lowers it every frame, and UpdateScore ignores points
	/// once it is no longer above 0.
	/// </summary>
	private float time = 0;
	private int score = 0;

	/// <summary>
	/// Bombs left this round. PlaceBomb allows a bomb while this is above 0, and Start sets it to
	/// -1 when bombs are unlimited.
	/// </summary>
	private int maxBombCount = 0;
	/// <summary>
	/// False while a placed bomb is live. The bomb's RemoveObject calls TogglePlaceBomb to set it
	/// back.
	/// </summary>
	private bool canPlaceBomb = true;

	// Use this for initialization
	void Awake ()
	{
		if(sharedInstance == null) { sharedInstance = this; }
	}

	void Start () 
	{
		isUsingControls = false;
		canPlaceBomb = true;

		// Defaults; unlimited purchase raises time to 300, and missions override it again.
		time = 150;
		maxBombCount = 5;

		{
			int missionNumber = KTUtils.MissionNumber;
			string itemName = string.Empty;

			// Only environments 1 and 2 have item names. Any other environment, or a mission
			// outside 1 to 8, leaves itemName empty in the loading text.
			if(KTUtils.EnvironmentNumber == 1)
			{
				// set its respective item
				switch(missionNumber)
				{
					case 1:	itemName = "Trees"; break;
					case 2: itemName = "Hydrants"; break;
					case 3: itemName = "Cars"; break;
					case 4: itemName = "People"; break;
					case 5: itemName = "Streetlights"; break;
					case 6: itemName = "Carrots"; break;
					case 7: itemName = "Gas Tanks"; break;
					case 8: itemName = "Trains"; break;
					default: break;
				}
			}
			else if(KTUtils.EnvironmentNumber == 2)
			{
				// set its respective item
				switch(missionNumber)
				{
					case 1:	itemName = "Helicopters"; break;
					case 2: itemName = "F-14s"; break;
					case 3: itemName = "AN2s"; break;
					case 4: itemName = "AC130s"; break;
					case 5: itemName = "Gas Tanks"; break;
					case 6: itemName = "Cars"; break;
					case 7: itemName = "People"; break;
					case 8: itemName = "Rockets"; break;
					default: break;
				}
			}

			if(IAPController.SharedController().IsPurchased(IAPController.UNLIMITED_DYNAMITE)||KTUtils.isProVersion)
			{	
				time = 300;
				maxBombCount = -1;
			}

			// Mission rounds take their time from MissionsData, overriding both the 150 default
			// and the 300 unlimited value.
			if(KTUtils.IsMissonsGame)
			{
				loadingLabel.text = "Loading...\n Find " + GetMissionCount() + " " + itemName + " to Unlock\n Next Mission";
				time = GetMissionTime();
			}
			else
			{
				loadingLabel.text = "Loading...";
				coinsSprite.SetActive(false);
			}
		}

		if(explosionEffect)	{ explosionEffect.SetActive(false); }

		// set timer
		int minutes = (int)time / 60;
		int seconds = (int)time % 60;
		string minutesText = minutes.ToString("00");
		string secondsText = seconds.ToString("00");

		timeLabel.text = "Time: " + minutesText + ":" + secondsText;

		// set score to 0
		score = 0;

		// deactivate extra labels
		msgLabel.gameObject.SetActive(false);
		bonusLabel.gameObject.SetActive(false);
		cheerLabel.gameObject.SetActive(false);

		// On iPhone and Android the loading label stays up for a delay, holding back the timer.
		// Elsewhere it is hidden at once, so the clock starts immediately.
		if(RuntimePlatform.IPhonePlayer == Application.platform||RuntimePlatform.Android == Application.platform)
		{
			StartCoroutine(RemoveLoadingLabel());
		}
		else
		{
			loadingLabel.gameObject.SetActive(false);
		}

		countingLabel.text = string.Empty;

		AdsManager.ShowInterstitial();
	}
	
	void Update () 
	{
		// jump key
		if(Input.GetKeyDown(KeyCode.UpArrow))
		{
			// The jump key is blocked only in the two exploding states; the jump button also
			// blocks it in the death state.
			if(GoatController.SharedController().State != GoatController.GoatState.kGoatStateExploding && 
				GoatController.SharedController().State != GoatController.GoatState.kGoatStateExplodingDown)
			{
				GoatController.SharedController().Jump();
			}
		}

		// place a bomb
		if(Input.GetKeyDown(KeyCode.B))
		{
			PlaceBomb();
		}

		// only update timer if not at the beginning
		if(!loadingLabel.gameObject.activeSelf) { UpdateTime(); }
	}

	public static GameController SharedController()
	{
		return sharedInstance;
	}

	/// <summary>
	/// Target count and time of the round's mission, from the scene's MissionsData.
	/// </summary>
	public static int GetMissionCount()
	{
		return GetMission().targetHitCount;
	}

	public static float GetMissionTime()
	{
		return GetMission().missionTime;
	}

	static MissionInfo GetMission()
	{
		// MissionNumber is 1-based, so mission 1 reads index 0 of the environment's list. A scene
		// without MissionsData, or a number outside the list, makes this throw.
		return FindObjectOfType<MissionsData>().GetMissions(KTUtils.EnvironmentNumber)[KTUtils.MissionNumber - 1];
	}

	// update score
	public void UpdateScore(int val, string name)
	{
		// Points that arrive after time runs out, and zero or negative values, change nothing.
		if(time>0)
		{
			if(val>0)
			{
				// For example, UpdateScore(50, "Car") shows "Car +50" and adds 50 to the score.
				bonusLabel.text = name + " +" +  val;
				score += val;
				scoreLabel.text = "Score: " + score; 

				bonusLabel.gameObject.SetActive(true);
				StartCoroutine(HideBonus());
			}
		}
	}

	public void IncreaseTime()
	{
		time += 30;
		msgLabel.text = "Time Extended";

		// Deactivating before activating makes the label go through OnEnable again, even when it
		// is already showing.
		msgLabel.gameObject.SetActive(false);
		msgLabel.gameObject.SetActive(true);

		// Hides msgLabel again after one second.
		StartCoroutine(HideMsgLabel());

		SoundManager.SharedController().PlayTimeIncrementSound();
	}

	IEnumerator HideMsgLabel()
	{
		yield return new WaitForSeconds(1.0f);
		msgLabel.gameObject.SetActive(false);
	}

	IEnumerator RemoveLoadingLabel()
	{
		float waitTime = 7.0f;
		// The scene named GamePlayScene2 keeps the loading label up two seconds longer.
		if(Application.loadedLevelName == "GamePlayScene2") { waitTime = 9.0f; }

		yield return new WaitForSeconds(waitTime);
		if(loadingLabel.gameObject.activeSelf) { loadingLabel.gameObject.SetActive(false); }
	}
	
	IEnumerator HideBonus()
	{
		yield return new WaitForSeconds(1.0f);
		bonusLabel.gameObject.SetActive(false);
	}

	void On_JoystickTouchStart( MovingJoystick move )
	{
		isUsingControls = true;
	}

	void UpdateTime()
	{
		// lose time
		time-=Time.deltaTime;

		if(time>=0)
		{
			// set timer
			int minutes = (int)time / 60;
			int seconds = (int)time % 60;
			string minutesText = minutes.ToString("00");
			string secondsText = seconds.ToString("00");

			timeLabel.text = "Time: " + minutesText + ":" + secondsText;
		}
		else
		{
			// The message label serves as a guard. The first frame past zero shows it, turns the
			// goat into a ragdoll and submits the score; later frames skip all this while the
			// label stays active.
			if(!msgLabel.gameObject.activeSelf)
			{
				msgLabel.text = "Dinosour is Tired, Please Restart";
				msgLabel.gameObject.SetActive(true);

				GoatController.SharedController().CreateRagdoll();

				{
					CalculateAndSubmitScore();
				}
			}
		}
	}

	public void CalculateAndSubmitScore()
	{
		// A new best for the round's location; the overall best is kept too.
		bool hasNewScore = score > KTUtils.GetEnvironmentHighestScore(KTUtils.EnvironmentNumber);
		// The comparison is made before either store is written, so hasNewScore compares against
		// the previous best for this environment.
		KTUtils.SetHighScore(score);
		KTUtils.SetEnvironmentHighestScore(KTUtils.EnvironmentNumber, score);
		if(hasNewScore)
		{	
			cheerLabel.gameObject.SetActive(true);
			SoundManager.SharedController().PlayCheerSound();
		}

		// Only positive scores are sent to GameServices, and only on iPhone.
		if(score > 0)
		{
			if(RuntimePlatform.IPhonePlayer == Application.platform)
			{	
				GameServices.SubmitScore(score);
			}
		}
	}

	void On_JoystickMoveStart( MovingJoystick move )
	{
		ApplyWalkOrRunAnimation(move);
		isUsingControls = true;
	}

	void On_JoystickMove( MovingJoystick move )
	{
		ApplyWalkOrRunAnimation(move);
		isUsingControls = true;
	}

	void On_JoystickMoveEnd( MovingJoystick move )
	{
		// Letting go of the stick returns the goat to idle, except while it is exploding or dead.
		if(GoatController.SharedController().State != GoatController.GoatState.kGoatStateExploding && 
			GoatController.SharedController().State != GoatController.GoatState.kGoatStateExplodingDown &&
			GoatController.SharedController().State != GoatController.GoatState.kGoatStateDeath)
		{
			GoatController.SharedController().BecomeIdle();
		}
		// isUsingControls is set by any joystick touch, start or move, and cleared on move end or
		// touch up.
		isUsingControls = false;
	}

	void On_JoystickTap( MovingJoystick move )
	{ }

	void On_JoystickDoubleTap( MovingJoystick move )
	{ }

	void On_JoystickTouchUp( MovingJoystick move )
	{
		isUsingControls = false;
	}

	void On_ButtonDown(string buttonName)
	{
		if(buttonName.Equals("JumpButton"))
		{
			if(GoatController.SharedController().State != GoatController.GoatState.kGoatStateExploding &&
				GoatController.SharedController().State != GoatController.GoatState.kGoatStateExplodingDown &&
				GoatController.SharedController().State != GoatController.GoatState.kGoatStateDeath)
			{
				GoatController.SharedController().Jump();
			}
		} 
		else if(buttonName.Equals("BombButton"))
		{
			PlaceBomb();
		}
	}

	void ApplyWalkOrRunAnimation(MovingJoystick stick)
	{
		// Movement is ignored while the goat is dying or while the main camera's startingRotation
		// is set.
		if(GoatController.SharedController().State == GoatController.GoatState.kGoatStateDying) { return; }
		if(Camera.main.GetComponent<CameraScript>().startingRotation) { return; }
		// While the loading label is up, movement is ignored, except in the exploding and death
		// states, where the stick still reaches Run or Walk.
		if(loadingLabel.gameObject.activeSelf &&
			GoatController.SharedController().State != GoatController.GoatState.kGoatStateExploding &&
			GoatController.SharedController().State != GoatController.GoatState.kGoatStateExplodingDown &&
			GoatController.SharedController().State != GoatController.GoatState.kGoatStateDeath)
		{
			return;
		}
		else
		{
			// A stick pushed at least halfway up runs; anything lower, including sideways or down,
			// walks. For example, a y of 0.7 runs and 0.3 walks, both at joystickValue.
			if(stick.joystickAxis.y >= 0.5f)
			{
				GoatController.SharedController().Run(stick.joystickValue);
			}
			else
			{
				GoatController.SharedController().Walk(stick.joystickValue);
			}
		}
	}

	public void PlayExplosion(GameObject obj)
	{
		// stop all coroutines
		StopCoroutine("RemoveExplosion");
		StopCoroutine("RemoveExplosive");

		// make goat react
		GoatController.SharedController().Explode();

		// play animation
		explosionEffect.SetActive(false);
		explosionEffect.transform.position = obj.transform.position;
		explosionEffect.SetActive(true);

		// hide after a bit
		StartCoroutine("RemoveExplosion", 3.0f);
		// The exploding object is destroyed after 1 second, while the effect stays visible for 3.
		StartCoroutine(RemoveExplosive(obj, 1.0f));
	}

	// play for designated time
	IEnumerator RemoveExplosion(float delay)
	{
		yield return new WaitForSeconds(delay);
		explosionEffect.SetActive(false);
	}

	// remove explosive
	IEnumerator RemoveExplosive(GameObject obj, float delay)
	{
		yield return new WaitForSeconds(delay);
		Destroy(obj);
	}
	
	void PlaceBomb()
	{
		// place a bomb
		if(canPlaceBomb)
		{
			// Allowed while bombs remain, or when bombs are unlimited by purchase or pro version.
			// With the default of 5, the sixth press shows the refusal text.
			if(maxBombCount > 0 || IAPController.SharedController().IsPurchased(IAPController.UNLIMITED_DYNAMITE)||KTUtils.isProVersion)
			{
				maxBombCount--;
				// Placement stays locked until this bomb's RemoveObject calls TogglePlaceBomb.
				canPlaceBomb = false;
				GameObject dynamite = Instantiate(goatBomb, GoatController.SharedController().transform.position, goatBomb.transform.rotation);
				dynamite.GetComponent<GoatBombScript>().Set();
				// StartCount runs after 1 second and then every second, driving the bomb's
				// countdown on the shared counting label.
				dynamite.GetComponent<GoatBombScript>().InvokeRepeating("StartCount", 1, 1);
			}
			else
			{
				if(canPlaceBomb)
				{
					countingLabel.text = "Sorry, you only get\n 5 per round";
					StartCoroutine(RemoveMsg());	
				}
			}
		}
	}

	/// <summary>
	/// Clears countingLabel after a second. The bomb countdown writes to the same label.
	/// </summary>
	IEnumerator RemoveMsg()
	{
		yield return new WaitForSeconds(1.0f);
		countingLabel.text = string.Empty;
	}

	public void TogglePlaceBomb()
	{
		canPlaceBomb = true;
	}

	public void EndMissions(bool playSound)
	{
		cheerLabel.text = "Mission Complete";
		cheerLabel.gameObject.SetActive(true);

		SoundManager.SharedController().PlayMissionCompelteSound();

		// unlock mission
		int missionNumber = KTUtils.MissionNumber;

		// Mission 8 is the last in an environment. Finishing it in environment 1 or 2 unlocks the
		// next environment; any other mission unlocks the next mission in the current environment.
		if(missionNumber == 8)
		{
			if(KTUtils.EnvironmentNumber == 1)
			{
				KTUtils.UnlockEnvironment(2, KTUtils.IsMissonsGame);
			}
			else if(KTUtils.EnvironmentNumber == 2) 
			{
				KTUtils.UnlockEnvironment(3, KTUtils.IsMissonsGame);				
			}
		}
		else 
		{
			KTUtils.UnlockMission(KTUtils.IsNightTime, missionNumber+1, KTUtils.EnvironmentNumber);
		}
	}
}
