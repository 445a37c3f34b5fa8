/*
 * Holds level settings in statics that Start copies from the inspector. It keeps each level's
 * status and progress in PlayerPrefs under a key prefix plus the level ID, where status 1 means
 * unlocked. It builds the level-select buttons and loads scenes. LoadLevel records the current
 * level. Index 0 loads the menu scene; otherwise it loads either one shared scene or a scene named
 * per level.
 */
using UnityEngine;

public class LevelsInfo : MonoBehaviour 
{
    public bool onlyOneLvlsScene = true;

   

    public int levelsCount;
    public static int LevelsCount;
	public bool useStars;
    public static bool UseStars;
    public Level buttonPrefab;
    public GameObject container;
    private static int currentLevel;

    static bool OnlyOneLvlsScene = true;
    void Start()
    {
        LevelsCount = levelsCount;
        // Logs an error when per-level scenes are used and there are more levels than scenes plus
        // one.
        if (!onlyOneLvlsScene && LevelsCount > Application.levelCount + 1)
        {
            Debug.LogError("ERROR: 'LevelsCount > Application.levelCount + 1'");
        }
        OnlyOneLvlsScene = onlyOneLvlsScene;
        UseStars = useStars;
        // Level 1 is always unlocked on first run.
        if (GetStatus(1) == 0)
        {
            SetStatus(1,1);
        }
        SetupGrid();
    }

    void SetupGrid()
    {
        for (int i = 1; i <= levelsCount; i++)
        {
            Level instance =
                Instantiate(buttonPrefab) as Level;
            instance.transform.parent = container.transform;
            instance.transform.localScale = new Vector3(1,1,1);

            instance.name = "level" + (i).ToString();

              // IDs run from 1 to levelsCount, matching the status keys.
              instance.levelID = i;
        }
    }

    public static int GetStatus(int levelID)
    {
        return PlayerPrefs.GetInt("levelStatus" + levelID, 0);
    }

    public static int GetProgress(int levelID)
    {
        return PlayerPrefs.GetInt("levelProgress" + levelID, 0);
    }

    public static void SetStatus(int levelID, int status)
    {
        
        PlayerPrefs.SetInt("levelStatus" + levelID, status);
        PlayerPrefs.Save();
    }
    public static void SetProgress(int levelID, int progress)
    {

        PlayerPrefs.SetInt("levelProgress" + levelID, progress);
        PlayerPrefs.Save();
    }

    public static bool IsLastUnlockedLevel(int levelId)
    {
        int res = LevelsCount;
        // This finds the first locked level and returns the one before it, or LevelsCount if none
        // is locked. For statuses 1, 1, 0 it gives 2.
        for (int i = 1; i <LevelsCount+1; i++)
        {
            if (GetStatus(i) == 0)
            {
                res = i - 1;
                break;
            }
        }
        return res == levelId;
    }

	public static int GetCurrentLevel(){
        if (OnlyOneLvlsScene)
        {
            return currentLevel;
        }
        else
        {
            int res = 0;
            // Drops the first five characters of the scene name, so "Level12" yields 12; a parse
            // failure leaves 0.
            int.TryParse(Application.loadedLevelName.Substring(5), out res);
            return res;
        }
	}

    public static void LoadLevel(int level_index)
    {
        currentLevel = level_index;

        //если это главное меню, то загружаем сцену с другим названием
        if (level_index == 0)
        {
            Application.LoadLevel(0);
            return;
        }

        if (OnlyOneLvlsScene)
        {
            Application.LoadLevel("Level1");
        }
        else
        {
            Application.LoadLevel("Level" + level_index);
        }
    }

}
