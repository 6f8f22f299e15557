/*
 * Tracks taps against a configured sequence of screen regions and tap counts, then shows a
 * password popup once the sequence completes. Update advances currentIndex and currentTapCount,
 * Reset clears them, and isSeqMet stops tap handling while the popup is open. Results go out
 * through the OnCheatSuccess, OnCheatSuccessWithPassword and OnCheatFailed delegates, with
 * passwords checked against AllPasswords.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class CheatUnlocker : MonoBehaviour {

	public System.Action OnCheatSuccess = null;
	public System.Action<string> OnCheatSuccessWithPassword = null;
	public System.Action<string> OnCheatFailed = null;

	public TapControl[] unlockSeq;

	bool isActive = false;
	int currentIndex = 0;
	int currentTapCount = 0;
	bool isSeqMet = false;

	public string[] AllPasswords{ get; set; }

	void OnEnable()
	{
		isActive = true;
		Reset(true);	
	}
	
	void Update()
	{
		if (isActive && !isSeqMet && Input.GetMouseButtonDown(0))
		{
			ScreenSide currentSide = GetTapSide(Input.mousePosition);
			// A tap outside every region, or any tap once currentIndex has reached the end, counts
			// as a failure and restarts from the first step.
			if (currentSide != ScreenSide.None && currentIndex < unlockSeq.Length)
			{
				TapControl seq = unlockSeq[currentIndex];
				if (seq.side == currentSide)
				{
					if (currentTapCount < seq.tapCount)
						currentTapCount++;

					// A step advances after its full tap count on its region; e.g. with steps
					// BottomLeft×2 then TopRight×1, two bottom-left taps move to index 1, and one
					// top-right tap reaches the end and asks for the password.
					if (currentTapCount == seq.tapCount)
					{
						currentTapCount = 0;
						currentIndex++;
					}
						
					if (currentIndex == unlockSeq.Length)
						AskForPassword();
				}
				else
				{
					if(OnCheatFailed!=null)
						OnCheatFailed("Wrong Sequence. Try again.");
					Reset(true);
				}
			}
			else
			{
				if(OnCheatFailed!=null)
					OnCheatFailed("Wrong Sequence. Try again.");
				Reset(true);
			}
		}
	}

	void OnDisable()
	{
		Reset(false);
	}

	void OnDestroy()
	{
		Reset (false);	
	}

	/// <summary>
	/// Progress is cleared only when activating, while isSeqMet is cleared in both cases.
	/// </summary>
	void Reset(bool isActive)
	{
		this.isActive = isActive;
		if (isActive)
			Reset();
		isSeqMet = false;
	}

	public void Reset()
	{
		currentIndex = 0;
		currentTapCount = 0;
	}

	/// <summary>
	/// x is tested against fractions of Screen.width and y against Screen.height: the outer 15%
	/// bands and a 42.5–57.5% middle band form a 3×3 grid with gaps between cells; e.g. on a
	/// 1000×2000 screen a tap at (500, 100) is BottomCenter.
	/// </summary>
	ScreenSide GetTapSide(Vector2 pos)
	{
		int screenWidth = Screen.width;
		int screenHeight = Screen.height;

		ScreenSide side = ScreenSide.None;
		if (pos.x < screenWidth * 0.15f && pos.y < screenHeight * 0.15f)
			side = ScreenSide.BottomLeft;
		else if (pos.x < screenWidth * 0.575f && pos.x > screenWidth * 0.425f && pos.y < screenHeight * 0.15f)
			side = ScreenSide.BottomCenter;
		else if (pos.x > screenWidth * 0.85f && pos.y < screenHeight * 0.15f)
			side = ScreenSide.BottomRight;
		else if (pos.x < screenWidth * 0.15f && pos.y < screenHeight * 0.575f && pos.y > screenHeight * 0.425f)
			side = ScreenSide.MiddleLeft;
		else if (pos.x < screenWidth * 0.575f && pos.x > screenWidth * 0.425f && pos.y < screenHeight * 0.575f && pos.y > screenHeight * 0.425f)
			side = ScreenSide.MiddleCenter;
		else if (pos.x > screenWidth * 0.85f && pos.y < screenHeight * 0.575f && pos.y > screenHeight * 0.425f)
			side = ScreenSide.MiddleRight;
		else if (pos.x < screenWidth * 0.15f && pos.y > screenHeight * 0.85f)
			side = ScreenSide.TopLeft;
		else if (pos.x < screenWidth * 0.575f && pos.x > screenWidth * 0.425f && pos.y > screenHeight * 0.85f)
			side = ScreenSide.TopCenter;
		else if (pos.x > screenWidth * 0.85f && pos.y > screenHeight * 0.85f)
			side = ScreenSide.TopRight;

		return side;
	}

	void AskForPassword()
	{
		// With no success listener no popup appears and the index stays at the end, so the next
		// tap reports failure and restarts.
		if (OnCheatSuccess != null || OnCheatSuccessWithPassword != null)
		{
			isSeqMet = true;
			GameObject canvasObj = (GameObject) Instantiate(Resources.Load("PasswordCanvas"));
			Transform bg = canvasObj.transform.Find("Background");
			Button buttonCancel = bg.Find("CancelButton").GetComponent<Button>();
			Button buttonOk = bg.Find("OkButton").GetComponent<Button>();
			InputField passwordInputField = bg.Find("PasswordInputField").GetComponent<InputField>();

			// The button found under CancelButton closes the popup and restarts the sequence
			// without checking anything.
			buttonCancel.onClick.AddListener(()=>
			{
				Destroy(canvasObj);
				Reset(true);
			});

			// The button found under OkButton fires success only if the typed text is in
			// AllPasswords; on a wrong password the popup stays open, so another password can be
			// tried.
			buttonOk.onClick.AddListener(()=>
			{
				if(AllPasswords!=null && AllPasswords.Length > 0 && AllPasswords.Contains(passwordInputField.text))
				{
					Destroy(canvasObj);
					Reset(true);
					if(OnCheatSuccess!=null)
						OnCheatSuccess();
					if(OnCheatSuccessWithPassword!=null)
						OnCheatSuccessWithPassword(passwordInputField.text);
				}
				else
				{
					if(OnCheatFailed!=null)
						OnCheatFailed("Wrong Password.");
				}
			});
		}
	}
}

[System.Serializable]
public class TapControl
{
	public ScreenSide side;
	public int tapCount;
}

public enum ScreenSide
{
	None,
	TopLeft, TopCenter, TopRight,
	MiddleLeft, MiddleCenter, MiddleRight,
	BottomLeft, BottomCenter, BottomRight
}
