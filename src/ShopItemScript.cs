/*
 * One shop upgrade cell. Index.x selects the bonus: 0 throwers, 1 HP, 2 rockets. Index.y selects
 * the tier within that bonus's cost row. Init draws the cell as owned, locked or buyable. A
 * purchase raises the profile's bonus level, deducts the cost and has ShopPanelScript redraw every
 * item.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItemScript : MonoBehaviour {
	public Image BonusImage;
	public Text BonusCost;
	public Button BuyButton;

	public Vector2 Index;

	private int _bonusLevel;
	private int _bonusCost;
	private int[][] _bonusCosts=new int[3][];

	void Start () {
		BuyButton.onClick.AddListener (OnBuyClick);
		Init();
	}

	void OnBuyClick(){
		SoundManagerScript.Instance.PlayUpgrade();
		_bonusLevel++;
		switch ((int)Index.x) {
		case 0:
			MApplication.instance.profile.ThrowersBonus = _bonusLevel;
			break;
		case 1:
			MApplication.instance.profile.HpBonus = _bonusLevel;
			break;
		case 2:
			MApplication.instance.profile.RocketsBonus = _bonusLevel;
			break;
		}
		MApplication.instance.profile.score -= _bonusCost;
		ShopPanelScript.Instance.InitShop ();
	}

	public void Init(){
		// Rows hold 2, 3 and 1 tiers, so Index.y must fall within its row.
		_bonusCosts[0]=new int[2]{10000,30000};
		_bonusCosts[1]=new int[3]{5000,15000,25000};
		_bonusCosts[2]=new int[1]{30000};

		switch ((int)Index.x) {
		case 0:
			_bonusLevel = MApplication.instance.profile.ThrowersBonus;
			break;
		case 1:
			_bonusLevel = MApplication.instance.profile.HpBonus;
			break;
		case 2:
			_bonusLevel = MApplication.instance.profile.RocketsBonus;
			break;
		}
		_bonusCost = _bonusCosts[(int)Index.x][(int)Index.y];

		int bonusState = 0;

		if (_bonusLevel > (int)Index.y) {
			bonusState = 2; //Full state
		} else {
			// With HpBonus 1, tier 1 costs 15000 and becomes buyable (0) when the score covers it.
			// Tier 2 stays locked (1) because its earlier tier is not bought.
			bonusState = (_bonusCost > MApplication.instance.profile.score || _bonusLevel < (int)Index.y) ? 1 : 0;
		}

		// The sprite name is built from the bonus, tier and state digits.
		BonusImage.sprite = Resources.Load<Sprite> ("heli/market" + Index.x + Index.y + bonusState);
		BonusCost.text = (bonusState == 2) ? string.Empty : _bonusCost.ToString ();
		BuyButton.interactable = (bonusState == 0);
	}
}
