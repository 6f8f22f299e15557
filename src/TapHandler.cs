/*
 * Routes button clicks to scene loads, gameplay starts, purchases, store pages and Game Center
 * screens, using the clicked GameObject's name to pick the action. Choices made on earlier screens
 * are stored in KTUtils (IsMissonsGame, EnvironmentNumber, IsNightTime, MissionNumber)
 * and read by buttons on later screens. Those screens must therefore be passed in order: map or
 * missions, then environment, then day/night or mission. On iPhone the pro-version prompt is an
 * alert with tag 10, and its answer returns later through AlertViewDelegate.
 */
using UnityEngine;
using System.Collections;

public class TapHandler : MonoBehaviour
{
	void Start()
	{
	}
	/// <summary>
	/// Subscription runs in a coroutine, so it happens 0.5 s after enabling; an alert answered
	/// during that gap is not seen by this handler.
	/// </summary>
	void OnEnable()
	{
	    StartCoroutine(RegisterForAlertView());
	}
	 
	/// <summary>
	/// Unsubscribing stops the shared alert view from calling back into a disabled or destroyed
	/// handler; the check skips this when no instance exists.
	/// </summary>
	void OnDisable()
	{
		if(KTAlertView.sharedInstance)
			KTAlertView.sharedInstance.AlertViewReturned -= AlertViewDelegate;
	}
	 
	IEnumerator RegisterForAlertView()
	{
	    yield return new WaitForSeconds(0.5f);
	    
		if(KTAlertView.sharedInstance)
	    	KTAlertView.sharedInstance.AlertViewReturned += AlertViewDelegate;
	}
	 
	/// <summary>
	/// Receives every alert answer, not only those raised here, so it acts only on tag 10 with
	/// clicked index 1. On iOS 7 or later it opens the pro app's store page by id; on earlier
	/// versions it opens that app's reviews page.
	/// </summary>
	void AlertViewDelegate(int tag, int clickedIndex)
	{
	    print("CS Alertview tag= "+tag+ " clicked= "+clickedIndex);
		if(tag == 10 && clickedIndex == 1)
		{
			if(KTUtils.iOSVersion >= 7)
				Application.OpenURL("itms-apps://itunes.apple.com/app/id"+KTUtils.iOSProAppleId);
			else
				Application.OpenURL("itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id="+KTUtils.iOSProAppleId);
		}
	}

	void OnClick()
	{
		// The GameObject name selects the action, so renaming a button in the scene silently
		// disconnects it.
		switch(transform.name)
		{
			// The gameplay scene plays the chosen environment by day or night; any other
			// EnvironmentNumber starts nothing.
			case "DayButton":
				Resources.UnloadUnusedAssets();
				KTUtils.IsNightTime = false;
				
				if(KTUtils.EnvironmentNumber == 1)
				{
					IXTADOR.SceneSwitching.SceneSwitcher.LoadScene("GamePlayScene", true);
				}
				else if(KTUtils.EnvironmentNumber == 2)
				{
					IXTADOR.SceneSwitching.SceneSwitcher.LoadScene("GamePlayScene", true);
				}
			break;

			case "NightButton":
				Resources.UnloadUnusedAssets();
				KTUtils.IsNightTime = true;
				
				if(KTUtils.EnvironmentNumber == 1)
				{
					IXTADOR.SceneSwitching.SceneSwitcher.LoadScene("GamePlayScene", true);
				}
				else if(KTUtils.EnvironmentNumber == 2)
				{
					IXTADOR.SceneSwitching.SceneSwitcher.LoadScene("GamePlayScene", true);
				}
			break;

			case "MissionsButton":
				// IsNightTime is reset to false here, so missions chosen afterwards are checked
				// against the day unlock state.
				KTUtils.IsMissonsGame = true;
				KTUtils.IsNightTime = false;
				Resources.UnloadUnusedAssets();
				Application.LoadLevel("EnvironmentsScene");
			break;

			case "MapButton":
				KTUtils.IsMissonsGame = false;
				Resources.UnloadUnusedAssets();
				Application.LoadLevel("EnvironmentsScene");
			break;
			
			case "Map1Button":
					IXTADOR.SceneSwitching.SceneSwitcher.LoadScene("GamePlayScene", true);
			break;

			case "BackButton":
				Resources.UnloadUnusedAssets();
				Application.LoadLevel("MainMenuScene");
			break;

			case "BackButton2":
				Resources.UnloadUnusedAssets();
				Application.LoadLevel("EnvironmentsScene");
			break;	

			// The EnvironmentNumber set here is what the Day, Night and mission buttons read on
			// the next scene; IsMissonsGame decides which scene follows.
			case "CityButton":
				KTUtils.EnvironmentNumber = 1;
				Resources.UnloadUnusedAssets();
				
				if(KTUtils.IsMissonsGame)
				{
					Application.LoadLevel("CityMissionsScene");
				}
				else
				{
					Application.LoadLevel("DayNightScene");
				}
			break;
			
			case "AirportButton":
				KTUtils.EnvironmentNumber = 2;
				Resources.UnloadUnusedAssets();
				
				if(KTUtils.IsMissonsGame)
				{
					Application.LoadLevel("AirportMissionsScene");
				}
				else
				{
					Application.LoadLevel("DayNightScene");
				}
			break;
			
			case "Map2Button":
				// Without pro, Android opens the pro listing and iPhone asks through a tag-10
				// alert; other platforms do nothing.
				if(KTUtils.isProVersion)
					IXTADOR.SceneSwitching.SceneSwitcher.LoadScene("GamePlayScene", true);
				else
				{
					if(Application.platform == RuntimePlatform.Android)
						Application.OpenURL("market://details?id="+KTUtils.androidProPackageName);
					else if(Application.platform == RuntimePlatform.IPhonePlayer)
					{
						string[] buttons = {"Yes"};
						KTAlertView.sharedInstance.ShowAlertViewCS("Pro Version", "Would you like to Purchase pro version to unlock this map?", "No", buttons, 10);
					}
				}
			break;
			
			
			case "HomeButton":
				// Scores are submitted only with unlimited time or the pro version; the menu loads
				// either way.
				if(IAPController.SharedController().IsPurchased(IAPController.UNLIMITED_TIME) || KTUtils.isProVersion)
				{
					GameController.SharedController().CalculateAndSubmitScore();
				}
				
				Resources.UnloadUnusedAssets();
				Application.LoadLevel("MainMenuScene");
			break;
			
			case "RestartButton":
				if(IAPController.SharedController().IsPurchased(IAPController.UNLIMITED_TIME) || KTUtils.isProVersion)
				{
					GameController.SharedController().CalculateAndSubmitScore();
				}
				
				AdsManager.ShowInterstitial();
				
				// Reloading by the current scene's name restarts the same map and mode, since the
				// KTUtils state is left as it is.
				Application.LoadLevel(Application.loadedLevelName);
			break;
				
			case "GameCenterButton":
				if(Application.platform == RuntimePlatform.IPhonePlayer)
				{
					GameServices.ShowLeaderboards();			
				}
				else if(Application.platform == RuntimePlatform.Android)
				{
				}
			break;
				
			case "AchievementsButton":
				if(Application.platform == RuntimePlatform.IPhonePlayer)
				{
					GameServices.ShowAchievements();			
				}
				else if(Application.platform == RuntimePlatform.Android)
				{
				}
			break;

			case "RestoreButton":
				IAPController.SharedController().RestorePurchases();
			break;

			case "DynamiteUnlimited":
				// Android always opens the pro listing; on other platforms the purchase starts
				// only if it is not already owned.
				if(Application.platform == RuntimePlatform.Android)
					Application.OpenURL("market://details?id="+KTUtils.androidProPackageName);
				else if(!IAPController.SharedController().IsPurchased(IAPController.UNLIMITED_DYNAMITE))
					IAPController.SharedController().PurchaseProduct(IAPController.UNLIMITED_DYNAMITE);
			break;

			case "TimeUnlimited":
				if(Application.platform == RuntimePlatform.Android)
					Application.OpenURL("market://details?id="+KTUtils.androidProPackageName);
				else if(!IAPController.SharedController().IsPurchased(IAPController.UNLIMITED_TIME))
					IAPController.SharedController().PurchaseProduct(IAPController.UNLIMITED_TIME);
			break;
			
			// City missions: Trees is mission 1 and starts without an unlock check; the rest go
			// through CheckForMission with numbers 2 to 8.
			case "TreesButton":
					KTUtils.MissionNumber = 1;
					IXTADOR.SceneSwitching.SceneSwitcher.LoadScene("GamePlayScene", true);
			break;
			
			case "HydrantsButton":
				CheckForMission(2);
			break;
			
			case "CarsButton":
				CheckForMission(3);
			break;
			
			case "PeopleButton":
				CheckForMission(4);
			break;
			
			case "StreetlightButton":
				CheckForMission(5);
			break;
			
			case "CarrotsButton":
				CheckForMission(6);
			break;
			
			case "GasTanksButton":
				CheckForMission(7);
			break;
			
			case "TrainButton":
				CheckForMission(8);
			break;

			
			
			// Airport missions reuse numbers 1 to 8, so the same missionNumber means a different
			// mission depending on EnvironmentNumber.
			case "HelicopterButton":
					KTUtils.MissionNumber = 1;
					IXTADOR.SceneSwitching.SceneSwitcher.LoadScene("GamePlayScene", true);
			break;
			
			case "F-14Button":
				CheckForMission(2);
			break;
			
			case "AN2Button":
				CheckForMission(3);
			break;
			
			case "AC130Button":
				CheckForMission(4);
			break;
			
			case "10GasTanksButton":
				CheckForMission(5);
			break;
			
			case "20CarsButton":
				CheckForMission(6);
			break;
			
			case "10PeopleButton":
				CheckForMission(7);
			break;
			
			case "RocketsButton":
				CheckForMission(8);
			break;
			
			
		}
	}
	
	/// <summary>
	/// Locked missions, and environments other than 1 or 2, do nothing. An unlocked mission stores
	/// MissionNumber first and then starts the gameplay scene; for example, mission 4 at the
	/// airport sets MissionNumber 4.
	/// </summary>
	void CheckForMission(int missionNumber)
	{
		if(KTUtils.IsMissionUnlocked(KTUtils.IsNightTime, missionNumber, KTUtils.EnvironmentNumber))
		{
			KTUtils.MissionNumber = missionNumber;
			
			if(KTUtils.EnvironmentNumber == 1)
			{
				IXTADOR.SceneSwitching.SceneSwitcher.LoadScene("GamePlayScene", true);
			}
			else if(KTUtils.EnvironmentNumber == 2)
			{
				IXTADOR.SceneSwitching.SceneSwitcher.LoadScene("GamePlayScene", true);
			}
		}
		else
		{
		}
	}
	
	/// <summary>
	/// Uses tag 10 like the Map2 alert, so its button is handled by the same store-page branch in
	/// AlertViewDelegate.
	/// </summary>
	void ShowLockAlert()
	{
		string[] buttons = {"Purchase Pro Version"};
		KTAlertView.sharedInstance.ShowAlertViewCS("Unlock Map", "You will need to purchase pro version to unlock this map.", "Ok", buttons, 10);
	}
}
