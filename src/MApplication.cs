/*
 * Lazily created application-wide state. On first access it loads the level list, profile, audio
 * volumes and localization, disables screen sleep and computes the view geometry. resize fixes the
 * camera's size and position and derives the pixel and world view areas. Its reference resolution,
 * 1280×720 or 720×1280, follows the screen orientation.
 */
using UnityEngine;

public class MApplication
{
	static MApplication _instance;
	
	public int currentLevel;

	public XmlLevelsInfo levelsInfo;
	public BaseProfile profile;

	public bool hasBanner;//отображалась ли когда-нибудь банер-реклама. При переключении режима экрана решает, нужно ли ее отобразить или убрать

	public bool useStars;

	public Rect viewArea;
	public Rect worldViewArea;

	public float appWidth;
	public float appHeight;
	public float scaleFactor = 1;

	public bool pause;

	private MApplication()
	{
		levelsInfo = new XmlLevelsInfo("xml/levels");
		profile = new BaseProfile();
		MSound.volume = profile.soundVolume;
		MMusic.volume = profile.musicVolume;
		Localization.setDictionary("xml/localisation");
		Localization.setLanguage("language");//this is name of file in folder Localization stored default language identifier
		Screen.sleepTimeout = SleepTimeout.NeverSleep;//не отключает подсветку экрана при простое
		resize();
	}

	public static MApplication instance
	{
		get
		{
			// Built on first access of instance, with no locking.
			if (_instance == null)
			{
				_instance = new MApplication();
			}
			return _instance;
		}
	}

	public LevelInfo currentLevelInfo
	{
		get
		{
			// Returns null for any index outside the loaded level list.
			if (currentLevel >= 0 && currentLevel < levelsInfo.levels.Count)
			{
				return levelsInfo.levels[currentLevel];
			}
			return null;
		}
	}

	static bool GetBannerFromFile()
	{
		bool rv = false;
		// A missing asset or unparsable text is caught here. The error is logged and false is
		// returned.
		try
		{
			string fileName = "banner";
			TextAsset textAsset = Resources.Load(fileName) as TextAsset;
			rv = bool.Parse(textAsset.text);
		}
		catch (System.Exception e)
		{
			Debug.LogError("Banner file not found");
		}
		return rv;
	}

	public void resize()
	{
		if (hasBanner)
		{
			MBanner.resize();
		}
		

		// When a banner is shown, its height is excluded from the bottom of the usable area.
		viewArea.Set(
			0,
			hasBanner ? MBanner.height : 0,
			Screen.width,
			Screen.height - (hasBanner ? MBanner.height : 0)
		);
		if (Screen.width > Screen.height)
		{
			appWidth = 1280;
			appHeight = 720;
		}
		else
		{
			appWidth = 720;
			appHeight = 1280;
		}
	    // Uses the larger ratio. For example, a 1080×1920 portrait screen gives max(1080/720,
	    // 1920/1280) = 1.5.
	    scaleFactor = Mathf.Max(viewArea.width / appWidth, viewArea.height / appHeight);
	    Camera.main.orthographicSize = 3.6f;
		Camera.main.transform.position = new Vector3(0,0,-10);
		var min = (Camera.main.ScreenToWorldPoint(new Vector3(viewArea.x, viewArea.y, 0)));
		var max = Camera.main.ScreenToWorldPoint(new Vector3(viewArea.xMax, viewArea.yMax, 0));
		// Converts the pixel view area's corners into a world-space rectangle, using the camera
		// settings just applied.
		worldViewArea.Set(min.x, min.y, max.x - min.x, max.y - min.y);
	}
}
