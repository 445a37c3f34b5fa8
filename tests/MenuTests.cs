/*
 * Drives the menu scene through the test host: Menu() loads it, Host.Click and Host.Press feed
 * input, Host.Frame and Host.Run advance time, and the asserts read scene objects, printed host
 * lines and saved preferences. Host.Reset starts a fresh case inside one test, and
 * Host.ReloadPrefs comes before asserts that check a value survived in saved preferences rather
 * than only in memory. Energy reads 30 of 30 on a fresh start unless energy and lastTimeLaunch are
 * set beforehand.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void StartUpShowsTheMainPanelOrANotice()
    {
        Menu();
        // The loading notice is printed first, and once Menu returns the main panel is up and the
        // loading panel is gone.
        Assert.True(Printed("Notify: Loading..."));
        Assert.True(GameObject.Find("MainPanel") && !GameObject.Find("LoadingPanel"));

        Host.Reset();
        Application.LoadLevel(0);
        // The flag is set after the scene loads and before the first Host.Frame, so the startup in
        // that frame sees it; with no reachability the notice and Confirm replace the main panel.
        Find<MainMenu>("Menu").requireInternet = true;
        Application.internetReachability = NetworkReachability.NotReachable;
        Host.Frame();
        Assert.Equal("For full functionality need internet connection.", Find<Text>("Notify").text);
        Assert.True(GameObject.Find("Confirm") && !GameObject.Find("MainPanel"));

        Host.Reset();
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        // Zero energy with a launch time of now leaves no elapsed time to restore a point, so the
        // menu stops at the low-energy notice.
        PlayerPrefs.SetInt("energy", 0);
        PlayerPrefs.SetString("lastTimeLaunch", DateTime.Now.Ticks.ToString());
        Menu();
        Assert.Equal("Low energy. Please wait...", Find<Text>("Notify").text);
        Assert.False(GameObject.Find("MainPanel"));
    }

    [Fact]
    public void PlayOpensLevelSelectOrLoadsLevelOneForOneEnergy()
    {
        Menu();
        Host.Click("Play");
        Host.Frame();
        Assert.True(GameObject.Find("LevelsPanel"));
        // Opening the level select already spends a point, taking 30 to 29.
        Assert.Equal(29, Energy.Instance.count);

        // With hasLevels false, Play skips the selector and loads Level1 directly, spending a
        // second point, 29 to 28.
        Find<MainMenu>("Menu").hasLevels = false;
        Host.Click("Back");
        Host.Click("Play");
        Host.Frame();
        Assert.Equal("Level1", Application.loadedLevelName);
        Assert.Equal(1, LevelsInfo.GetCurrentLevel());
        Assert.Equal(28, Energy.Instance.count);
    }

    [Fact]
    public void LevelSelectShowsTheLevelsAndLoadsAnUnlockedOne()
    {
        Menu();
        Host.Click("Play");
        Host.Frame();
        // Twenty level entries; on a fresh save only level1 is unlocked, with its image enabled
        // and its Animator Active flag set.
        Assert.Equal(20, GameObject.Find("Levels").transform.childCount);
        Assert.True(Find<Image>("level1").enabled);
        Assert.True(Find<Animator>("level1").GetBool("Active"));
        Assert.False(Find<Image>("level2").enabled);

        // Clicking the locked level2 leaves the Menu scene loaded; only an unlocked level loads.
        Host.Click("level2");
        Host.Frame();
        Assert.Equal("Menu", Application.loadedLevelName);
        Host.Click("level1");
        Host.Frame();
        Assert.Equal("Level1", Application.loadedLevelName);
        Assert.Equal(1, LevelsInfo.GetCurrentLevel());
    }

    [Fact]
    public void SettingsBackEscapeAndExitWalkTheStates()
    {
        Menu();
        var menu = Find<MainMenu>("Menu");
        Host.Click("Settings");
        Assert.Equal(MainMenu.State.Settings, menu.state);
        Host.Click("Back");
        Assert.Equal(MainMenu.State.Menu, menu.state);
        Host.Click("Play");
        // Escape steps back one state at a time: from the level select to the main panel, and from
        // the main panel it quits.
        Host.Press(KeyCode.Escape);
        Host.Frame();
        Assert.True(GameObject.Find("MainPanel") && !GameObject.Find("LevelsPanel"));
        Assert.False(Host.Quit);
        Host.Press(KeyCode.Escape);
        Host.Frame();
        Assert.True(Host.Quit);

        Host.Reset();
        Menu();
        Host.Click("Exit");
        Assert.True(Host.Quit);
    }

    [Fact]
    public void SoundButtonFlipsTheSettingAndTheMusic()
    {
        Menu();
        // Turning sound off swaps the sprite and sets MMusic.volume to 0, and the off setting
        // survives a prefs reload; the second click restores volume 1.
        Host.Click("Sound");
        Assert.Equal("gui_play_sound_off", Find<Image>("Sound").sprite.name);
        Assert.Equal(0, MMusic.volume);
        Host.ReloadPrefs();
        Assert.False(Profile.IsSound);

        Host.Click("Sound");
        Assert.True(Profile.IsSound);
        Assert.Equal("gui_play_sound_on", Find<Image>("Sound").sprite.name);
        Assert.Equal(1, MMusic.volume);
    }

    [Fact]
    public void StarsSetTheRatingAndFiveOpensTheStorePage()
    {
        Menu();
        Host.Click("Settings");
        Host.Frame();
        // Star3 fills the stars up to its own index and sets rating 3 without opening a URL; only
        // five stars opens the address held in the AppURL text resource.
        Host.Click("Star3");
        Assert.Equal(3, Profile.rating);
        Assert.Equal(new[] { "star_fill", "star_fill", "star_fill", "star_empty", "star_empty" },
            Enumerable.Range(1, 5).Select(i => Find<Image>("Star" + i).sprite.name));
        Assert.DoesNotContain(Host.Lines, l => l.StartsWith("Open URL"));

        Host.Click("Star5");
        Assert.Equal(5, Profile.rating);
        Assert.True(Printed("Open URL: " + Resources.Load<TextAsset>("AppURL").text));
        Assert.Equal("Your Rating:", Find<Text>("RateLabel").text);
    }

    [Fact]
    public void FollowUsOpensItsAddress()
    {
        Menu();
        Host.Click("Settings");
        // FollowUs, reached from the settings panel, reports the page it opens as an "Open URL"
        // line.
        Host.Click("FollowUs");
        Assert.True(Printed("Open URL: https://www.facebook.com/samplestudio"));
    }

    [Fact]
    public void EnergyIsShownKeptAndChangedByWAndS()
    {
        Menu();
        Assert.Equal("30 / 30", Find<Text>("EnergyLabel").text);
        // Trace: S takes a point (30 to 29), W gives one back (30), two more S leave 28, and 28 is
        // still shown after Reset and ReloadPrefs, so each change is saved.
        Host.Press(KeyCode.S);
        Host.Frame();
        Assert.Equal(29, Energy.Instance.count);
        Assert.Equal("29 / 30", Find<Text>("EnergyLabel").text);
        Host.Press(KeyCode.W);
        Host.Frame();
        Host.Press(KeyCode.S);
        Host.Frame();
        Host.Press(KeyCode.S);
        Host.Frame();

        Host.Reset();
        Host.ReloadPrefs();
        Menu();
        Assert.Equal("28 / 30", Find<Text>("EnergyLabel").text);
    }

    [Fact]
    public void EnergyComesBackOnePointPerRestorePeriodWhileClosed()
    {
        // Ten energy with the last launch 65 minutes ago: the asserts fit a 30-minute restore
        // period, so two periods add 2 (12) and the 5 leftover minutes are stored in timeStock.
        PlayerPrefs.SetInt("energy", 10);
        PlayerPrefs.SetString("lastTimeLaunch", (DateTime.Now - TimeSpan.FromMinutes(65)).Ticks.ToString());
        Menu();
        Assert.Equal(12, Energy.Instance.count);
        var left = TimeSpan.FromTicks(long.Parse(PlayerPrefs.GetString("timeStock")));
        Assert.InRange(left.TotalMinutes, 5, 5.1);

        Host.Reset();
        // Another 26 minutes plus the kept 5 make 31, one more period, so 13; the 26 minutes alone
        // would not fill a period.
        PlayerPrefs.SetString("lastTimeLaunch", (DateTime.Now - TimeSpan.FromMinutes(26)).Ticks.ToString());
        Menu();
        Assert.Equal(13, Energy.Instance.count);
    }
}
