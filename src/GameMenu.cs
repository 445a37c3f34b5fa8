/*
 * Drives the in-level menu panels. OnPause saves the current time scale and stops time, and OnBack
 * restores it. The OnEnd overloads record the score and stars and start WaitForEndGame. After
 * endDelay, that coroutine shows the end panel and freezes time. Restart, next level and menu all
 * go through LevelsInfo.LoadLevel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class GameMenu : MonoBehaviour 
{
	public enum State
	{
		Normal,
		Pause,
		Complete
	}
    public static GameMenu Instance;
    public GameObject gamePanel;
    public GameObject pausePanel;
    public GameObject endPanel;
	public GameObject ShopPanel;

    public Text finalLabel;
    public GameObject starsContainer;
    public GameObject nextLevelButton;
    public Image[] stars;
    public Sprite empty;
    public Sprite fill;

    public string winMessage = "Complete";
    public string lostMessage = "Complete";

    public float endDelay = 3;

    public Text scoresLabel;

    /// <summary>
    /// Holds the time scale from before pausing, so OnBack can restore it.
    /// </summary>
    private float _timeScale;
    private int scores;
    private int progress;

    public State state;

	public float TimeScale{get{return _timeScale;}}

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // An earlier scene may have left the time scale at 0 after pausing or ending, so it is
        // reset here.
        Time.timeScale = 1;
    }

    bool isLastLevel
    {
        get
        {
            // This compares against the static count that LevelsInfo copies in its own Start.
            return LevelsInfo.GetCurrentLevel() == LevelsInfo.LevelsCount;
        }
    }

    public void OnPause()
    {
        SoundManagerScript.Instance.PlayClick();
        _timeScale = Time.timeScale;
        Time.timeScale = 0;
        gamePanel.SetActive(false);
        pausePanel.SetActive(true);
        state = State.Pause;
        if(AdsManager.Instance)
        {
            AdsManager.Instance.ShowInterestial();
        }
        MApplication.instance.pause = true;
    }

    public void OnBack()
    {
        SoundManagerScript.Instance.PlayClick();
        Time.timeScale = _timeScale;
        gamePanel.SetActive(true);
        pausePanel.SetActive(false);
        state = State.Normal;
        MApplication.instance.pause = false;
    }

    public void OnRestart()
    {
        SoundManagerScript.Instance.PlayClick();
        LevelsInfo.LoadLevel(LevelsInfo.GetCurrentLevel());
    }

    public void OnNextLevel()
    {
        SoundManagerScript.Instance.PlayClick ();
        //меняем сцену и выводим экран того лвла
        PlayerPrefs.SetInt ("LoadLevels", 1);
        LevelsInfo.LoadLevel(0);
    }

    public void OnMenu()
    {
        SoundManagerScript.Instance.PlayClick();
        LevelsInfo.LoadLevel(0);
    }


    public void OnEnd(bool won)
    {
        StartCoroutine(WaitForEndGame(won));
        // A score of -1 hides the score box in WaitForEndGame. This assignment comes after
        // StartCoroutine, but the coroutine stops at its first wait, so the value is in place
        // before it is read.
        scores = -1;
    }

    public void OnEnd(int scores)
    {
        StartCoroutine(WaitForEndGame(true));
        this.scores = scores;
    }

    public void OnEnd(int scores, int progress)
    {
        StartCoroutine(WaitForEndGame(true));
        this.scores = scores;
        this.progress = progress;
    }

    IEnumerator WaitForEndGame(bool won)
    {
        // WaitForSeconds counts scaled time, so while the time scale is 0 this wait does not
        // finish.
        yield return new WaitForSeconds(endDelay);
        state = State.Complete;
        gamePanel.SetActive(false);
        pausePanel.SetActive(false);
        endPanel.SetActive(true);
        // The next-level button only shows for a win that is not on the last level.
        nextLevelButton.SetActive(!isLastLevel && won);
        finalLabel.text = won ? winMessage : lostMessage;
        scoresLabel.text = scores.ToString();
        scoresLabel.transform.parent.gameObject.SetActive(scores >= 0);
        Time.timeScale = 0;
        if (AdsManager.Instance != null)
        {
            AdsManager.Instance.ShowInterestial();
        }
        if (won && LevelsInfo.UseStars)
        {
            for (int i = 0; i < stars.Length; i++)
            {
                // Stars with an index below progress are filled, so a progress of 2 fills the
                // first two.
                stars[i].sprite = i < progress ? fill : empty;
            }
        }

    }

}
