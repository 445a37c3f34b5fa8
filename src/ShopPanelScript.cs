/*
 * The shop panel. InitShop shows the profile score and redraws every item. Close hides the panel,
 * restores time and reports Score to CharacterScript.Instance.CompleteLevel. The video button adds
 * 5000 score and asks for a rewarded ad when an AdsManager exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopPanelScript : MonoBehaviour {

	public static ShopPanelScript Instance;

	public Text ScoreText;
	public Button CloseBtn;

	public ShopItemScript[] Items;

	public GameObject VideoPanel;
	public Button VideoAdButton;
	public Button ContinueButton;

	public int Score;

	void Awake(){
		Instance = this;
	}

	void Start () {
		VideoAdButton.onClick.AddListener (OnVideoAdButton);
		ContinueButton.onClick.AddListener (OnContinueButton);
		InitShop ();
	}

	void OnCloseClick(){
		SoundManagerScript.Instance.PlayClick ();
		gameObject.SetActive (false);
		Time.timeScale = 1;
		CharacterScript.Instance.CompleteLevel (Score);
	}

	public void InitShop(){
		ScoreText.text = MApplication.instance.profile.score.ToString();
		// InitShop runs after each purchase, so removing first keeps a single close listener.
		CloseBtn.onClick.RemoveListener (OnCloseClick);
		CloseBtn.onClick.AddListener (OnCloseClick);
		foreach (var item in Items) {
			item.Init ();
		}
	}



	void OnVideoAdButton(){
		OnContinueButton ();
		// The score is added and the shop redrawn before the ad request.
		MApplication.instance.profile.score += 5000;
		InitShop ();
		if (AdsManager.Instance) {
			AdsManager.Instance.ShowRewardedInterstitial ();
		}
	}

	void OnContinueButton(){
		VideoPanel.SetActive (false);
	}

}
