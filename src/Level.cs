/*
 * A level-select button. It reads its unlock status from LevelsInfo, shows its Image only when
 * unlocked, and fires the Active trigger on the last unlocked level. A click loads the level only
 * while it is unlocked.
 */
using UnityEngine;
using UnityEngine.UI;

public class Level : MonoBehaviour
{
    public int levelID;
    public bool unlocked;
    
    private Button _levelButton;

    void Start()
    {
        // Expects the clickable Button on the first child.
        _levelButton = transform.GetChild(0).GetComponent<Button>();
        _levelButton.onClick.AddListener(OnClick);

        // OnEnable already ran during Instantiate, before LevelsInfo set levelID, so the status is
        // read again here with the real ID.
        GetLevelInfo();
    }

    void GetLevelInfo()
    {

        // A status other than 0 or 1 leaves unlocked unchanged.
        switch (LevelsInfo.GetStatus(levelID))
        {
            case 0:
                unlocked = false;
                break;
            case 1:
                unlocked = true;
                break;
        }
        GetComponent<Image>().enabled = unlocked;

        if (LevelsInfo.IsLastUnlockedLevel(levelID))
        {
            GetComponent<Animator>().SetTrigger("Active");
        }
    }

    void OnEnable()
    {
        GetLevelInfo();
    }

    void OnClick()
    {
        if (unlocked)
        {
            SoundManagerScript.Instance.PlayClick();
            LevelsInfo.LoadLevel(levelID);
        }
    }
}
