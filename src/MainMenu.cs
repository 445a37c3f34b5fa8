/*
 * Runs the main menu as a state machine over its panels. Start shows the loading panel. Loading
 * then either stays there with a notice, when internet is missing or energy is out, or moves to
 * Menu through BackButton's Loading case. BackButton, also bound to Escape, steps back from each
 * submenu to Menu and quits from Menu. Play spends one energy when energy is in use. The sound
 * toggle stores its setting in the profile and mutes or unmutes music.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour 
{
    public GameObject loadingPanel;
    public GameObject mainPanel;
    public GameObject settingsPanel;
    public GameObject levelsPanel;
    public GameObject exitPanel;
    public Image BackgroundImage;

    public bool hasLevels;
    public bool requireInternet;
    public bool useEnergy;

    public Text notify;
    public GameObject confirmButton;
    public GameObject energyBar;
    public Button SoundButton;

    public enum State
    {
        Loading,
        Menu,
        Settings,
        Levels,
        Exit
    }

    public State state;

    void Start()
    {
        Loading();
        // The flag set by GameMenu.OnNextLevel opens the levels panel directly, and is cleared so
        // later visits start at the main panel.
        if (PlayerPrefs.GetInt("LoadLevels") == 1)
        {
            PlayerPrefs.SetInt ("LoadLevels", 0);
            LevelsButton ();
        }
        SoundButton.onClick.AddListener (OnSoundButton);
        // Picks the on or off sprite from the stored sound setting.
        SoundButton.image.sprite = Resources.Load<Sprite> ("heli/gui_play_sound_" + ((MApplication.instance.profile.IsSound) ? "on" : "off"));
    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            BackButton();
        }
    }

    void Loading()
    {
        // Keeps the screen awake while the menu is running.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        loadingPanel.SetActive(true);
        mainPanel.SetActive(false);
        settingsPanel.SetActive(false);
        levelsPanel.SetActive(false);
        exitPanel.SetActive(false);
        notify.text = "Loading...";

        confirmButton.SetActive(false);
        energyBar.SetActive(useEnergy);
        // The Energy component is enabled only when energy is used, so Energy.Instance must
        // already exist here.
        Energy.Instance.enabled = useEnergy;
        if (requireInternet && Application.internetReachability == NetworkReachability.NotReachable)
        {
            notify.text = "For full functionality need internet connection.";
            confirmButton.SetActive(true);
        }
        else if (useEnergy && Energy.Instance.count <=0)
        {
            notify.text = "Low energy. Please wait...";
            confirmButton.SetActive(false);
        }
        else
        {
            // In the Loading state this advances to Menu.
            BackButton();
        }

    }

    public void PlayButton()
    {
        SoundManagerScript.Instance.PlayClick();
        if (!hasLevels)
        {
            LevelsInfo.LoadLevel(1);
        }
        else
        {
            LevelsButton();
        }

        if (useEnergy && Energy.Instance != null)
        {
            // Energy is charged after the level load or levels panel is requested.
            Energy.Instance.ChangeEnergy(-1);
        }
    }
    
    public void LevelsButton()
    {
        mainPanel.SetActive(false);
        levelsPanel.SetActive(true);
        // BackButton swaps this background back when leaving the levels panel.
        BackgroundImage.sprite = Resources.Load<Sprite> ("art/map");
        state = State.Levels;

    }

    void OnSoundButton(){
        SoundManagerScript.Instance.PlayClick ();
        if (MApplication.instance.profile.IsSound) {
            MApplication.instance.profile.IsSound = false;
            SoundButton.image.sprite = Resources.Load<Sprite> ("heli/gui_play_sound_off");
            if (MMusic.Instance) {
                // Music volume is set only when an MMusic instance exists.
                MMusic.volume = 0;
            }
        } else {
            MApplication.instance.profile.IsSound = true;
            SoundButton.image.sprite = Resources.Load<Sprite> ("heli/gui_play_sound_on");
            if (MMusic.Instance) {
                MMusic.volume = 1;
            }
        }
    }

    public void SettingsButton()
    {
        mainPanel.SetActive(false);
        settingsPanel.SetActive(true);
        state = State.Settings;
    }

    public void ExitButton()
    {
        Application.Quit();
    }

    public void BackButton()
    {
        SoundManagerScript.Instance.PlayClick();
        switch (state)
        {
            case State.Loading:
            {
                mainPanel.SetActive(true);
                loadingPanel.SetActive(false);
                state = State.Menu;
            }
            break;
            case State.Menu:
            {
                // Back from the main menu quits the application.
                Application.Quit();
            }
            break;
            case State.Levels:
            {
                mainPanel.SetActive(true);
                levelsPanel.SetActive(false);
                BackgroundImage.sprite = Resources.Load<Sprite> ("heli/market");
                state = State.Menu;
            }
            break;
            case State.Settings:
            {
                mainPanel.SetActive(true);
                settingsPanel.SetActive(false);
                state = State.Menu;
            }
            break;
            case State.Exit:
            {
                mainPanel.SetActive(true);
                exitPanel.SetActive(false);
                state = State.Menu;
            }
            break;
        }
    }

}
