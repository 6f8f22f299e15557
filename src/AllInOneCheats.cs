/*
 * Maps each configured password to a UnityEvent: on enable it hands the password list to the
 * sibling CheatUnlocker and subscribes to its success and failure callbacks, and when a password
 * is accepted it invokes the matching event.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(CheatUnlocker))]
public class AllInOneCheats : MonoBehaviour
{
	public CheatData[] cheatsData;

	void OnEnable()
	{
		string[] passwords = new string[cheatsData.Length];
		for(int i=0; i<passwords.Length; i++)
			passwords[i] = cheatsData[i].password;
		GetComponent<CheatUnlocker>().AllPasswords = passwords;

		GetComponent<CheatUnlocker>().OnCheatSuccessWithPassword += OnSeqSuccess;
		GetComponent<CheatUnlocker>().OnCheatFailed += OnSeqFailed;
	}

	void OnDisable()
	{
		GetComponent<CheatUnlocker>().OnCheatSuccessWithPassword -= OnSeqSuccess;
		GetComponent<CheatUnlocker>().OnCheatFailed -= OnSeqFailed;
	}
		
	UnityEvent GetTargetMethod(string password)
	{
		UnityEvent target = null;
		// The loop does not stop at a match, so with duplicate passwords the last entry wins; with
		// no match the result stays null and nothing is invoked.
		for (int i = 0; i < cheatsData.Length; i++)
		{
			if (cheatsData[i].password.Equals(password))
				target = cheatsData[i].targetMethod;
		}
		return target;
	}

	void OnSeqSuccess(string password)
	{
		UnityEvent target = GetTargetMethod(password);
		if (target != null)
			target.Invoke();
	}

	void OnSeqFailed(string error)
	{
	}
}

[System.Serializable]
public class CheatData
{
	public string password;
	public UnityEvent targetMethod;
}
