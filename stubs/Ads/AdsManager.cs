// Ad services stand-in, not an ad service: no network; it says which ad would show.
using UnityEngine;

public class AdsManager : MonoBehaviour
{
	public static AdsManager Instance;

	void Awake()
	{
		if (!Instance)
		{
			DontDestroyOnLoad(gameObject);
			Instance = this;
		}
		else if (Instance != this)
		{
			Destroy(gameObject);
		}
	}

	public void ShowInterestial()
	{
		Debug.Log("Ad: an interstitial would show");
	}

	public void ShowRewardedInterstitial()
	{
		Debug.Log("Ad: a rewarded interstitial would show");
	}
}
