/*
 * Drives the level scene through Host and checks the game by what Host printed, which objects are
 * still alive and how Profile changed. Each test loads a level with Level, then acts through
 * Host.Tilt, Host.Press, Host.Tap and Host.Click and lets time pass with Host.Frame and Host.Run
 * before asserting. Printed lines such as "Sound: rocket (volume 1)" or a label's new text record
 * sound and screen output.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests : GameTest
{
    static Transform Player => GameObject.Find("Player").transform;

    /// <summary>An object tagged Enemy on the helicopter, as a sweeping enemy would be.</summary>
    static GameObject Hit()
    {
        // Placed on the Player itself, so the next Host.Frame counts it as touching the
        // helicopter.
        var hit = Sprite("Hit", .5f, .5f, Player.position);
        hit.tag = "Enemy";
        hit.AddComponent<Collider2D>();
        return hit;
    }

    [Fact]
    public void HelicopterClimbsWithTheCameraAndStrafesWithinTheView()
    {
        Level(1, quiet: true);
        var y = Player.position.y;
        Host.Tilt(.05f);
        Host.Run(1);
        // At tilt 0.05 one second climbs about 4 units with no sideways move; the camera stays 3.6
        // / 1.3, about 2.77, above the helicopter.
        Assert.Equal(y + 4, Player.position.y, 1);
        Assert.Equal(0, Player.position.x);
        Assert.Equal(Player.position.y + 3.6f / 1.3f, Camera.main.transform.position.y, 3);

        Host.Tilt(.3f);
        Host.Run(.1f);
        Assert.Equal(.5f, Player.position.x, 3);
        Host.Tilt(-1);
        Host.Run(2);
        // A full left tilt for 2 s leaves the helicopter 2.025 - 0.5 = 1.525 left of centre; 2.025
        // is half the 4.05 background width checked in
        // BackgroundsFillTheViewLeapfrogAndFollowTheLevel.
        Assert.Equal(-(2.025f - .5f), Player.position.x, 3);
    }

    [Fact]
    public void SpaceAndTapFireAVolleyThatReloadsOnceItLeavesTheView()
    {
        Level(1, quiet: true);
        Host.Press(KeyCode.Space);
        Host.Frame();
        Assert.Single(Host.FindAll("Projectile"));
        Host.Run(.5f);
        // Half a second in, the first projectile is still up, so this tap fires nothing; after it
        // leaves the view a tap fires again.
        Host.Tap();
        Host.Frame();
        Assert.Single(Host.FindAll("Projectile"));
        Host.Run(1);
        Assert.Empty(Host.FindAll("Projectile"));
        Host.Tap();
        Host.Frame();
        Assert.Single(Host.FindAll("Projectile"));
        Assert.Equal(2, Host.Lines.Count(l => l == "Sound: rocket (volume 1)"));
    }

    [Fact]
    public void VolleysFollowTheThrowerAndRocketBonuses()
    {
        Profile.ThrowersBonus = 2;
        Profile.RocketsBonus = 1;
        Level(1, quiet: true);
        Assert.Equal("heli3", Find<SpriteRenderer>("Player").sprite.name);
        Host.Press(KeyCode.Space);
        Host.Run(.35f);
        Host.Press(KeyCode.Space);
        Host.Run(.35f);
        // ThrowersBonus 2 makes each volley 3 projectiles, and RocketsBonus 1 lets two volleys fly
        // at once, so a third press at 0.7 s adds none.
        Assert.Equal(6, Host.FindAll("Projectile").Count);
        Host.Press(KeyCode.Space);
        Host.Run(.1f);
        Assert.Equal(6, Host.FindAll("Projectile").Count);

        // The first volley leaves the view; the next one flies while the second is still up.
        Host.Run(.3f);
        Assert.Equal(3, Host.FindAll("Projectile").Count);
        Host.Press(KeyCode.Space);
        Host.Frame();
        Assert.Equal(6, Host.FindAll("Projectile").Count);
    }

    [Fact]
    public void EnemiesComeSweepAndAreShotOrLeaveTheView()
    {
        Level(1);
        GameObject enemy = null;
        while (!enemy)
        {
            Host.Frame();
            enemy = new[] { "Drone", "Plane" }.SelectMany(Host.FindAll).FirstOrDefault();
        }
        Assert.True(enemy.transform.position.y > Camera.main.transform.position.y + 3.6f);
        Host.Frame();
        var x = enemy.transform.position.x;
        // One frame after appearing above camera y + 3.6, the enemy sits 2.025 from centre, at an
        // edge of the view, then sweeps sideways.
        Assert.Equal(2.025f, Mathf.Abs(x), 3);
        Host.Run(.2f);
        Assert.NotEqual(x, enemy.transform.position.x);

        var rocket = Object.Instantiate(Find<CharacterScript>("Player").ProjectilePrefab, enemy.transform.position, Quaternion.identity);
        Host.Frame();
        Assert.False(enemy);
        Assert.False(rocket);
        Assert.Single(Host.FindAll("Explosion"));
        Assert.Contains(Host.Lines, l => l.StartsWith("Sound: explosion"));
        Assert.Equal("100", Find<Text>("ScoreLabel").text);

        Find<Collider2D>("Player").enabled = false;
        var passing = (GameObject)Object.Instantiate(LevelManagerScript.Instance.EnemyPrefs[0]);
        // With the Player's collider off nothing hits it; this enemy, placed 4 above the camera,
        // is gone after 3 s.
        passing.transform.position = new Vector3(0, Camera.main.transform.position.y + 4, 1);
        Host.Run(3);
        Assert.False(passing);
    }

    [Fact]
    public void HitsCostLivesWithImmunityAndTheLastOneEndsTheLevel()
    {
        Profile.HpBonus = 1;
        Level(1, quiet: true);
        var hit = Hit();
        Host.Frame();
        // HpBonus 1 gives two lives; the first hit empties Life2 and takes 200 from the score.
        Assert.Equal(new[] { "life_full", "life_empty" }, new[] { 1, 2 }.Select(i => Find<Image>("Life" + i).sprite.name));
        Assert.False(GameObject.Find("Life3"));
        Assert.Equal("-200", Find<Text>("ScoreLabel").text);
        Assert.True(Find<Animator>("Player").GetBool("Damaged"));

        // Each Hit is destroyed before time passes so it cannot touch again; the one at 0.5 s
        // falls within the immunity and costs nothing.
        Object.Destroy(hit);
        Host.Run(.5f);
        hit = Hit();
        Host.Frame();
        Assert.Equal("-200", Find<Text>("ScoreLabel").text);

        Object.Destroy(hit);
        Host.Run(.6f);
        // The one at about 1.1 s takes the last life: the helicopter sound stops and the Rotor is
        // gone at once, and the end screen shows Game over about 4 s later.
        Hit();
        Host.Frame();
        Assert.Equal("life_empty", Find<Image>("Life1").sprite.name);
        Assert.True(Printed("Sound stopped: helicopter"));
        Assert.False(GameObject.Find("Rotor"));
        Host.Run(4.1f);
        Assert.True(Printed("Sound: fail (volume 1)"));
        Assert.Equal("Game over", Find<Text>("FinalLabel").text);
        Assert.False(GameObject.Find("NextLevel"));
        Assert.False(GameObject.Find("ScoresBox"));
    }

    [Fact]
    public void TimeRunsOutIntoTheShopAndAddsTheScore()
    {
        Profile.score = 1000;
        Level(2);
        Find<Collider2D>("Player").enabled = false;
        Assert.True(Printed("TimeLabel: Time left: 80 s"));
        Host.Run(79.5f);
        Assert.False(GameObject.Find("ShopPanel"));
        Host.Run(.6f);
        // The 80 s timer opens the shop between 79.5 and 80.1 s, pausing the game and adding the
        // level's score to Profile.score.
        Assert.True(GameObject.Find("ShopPanel"));
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(1000 + LevelManagerScript.Instance.Score, Profile.score);
        Assert.Equal("Time left: 0.0 s", Find<Text>("TimeLabel").text);
    }

    [Fact]
    public void ShopSellsUpgradesGivesTheVideoRewardAndClosesToTheEndScreen()
    {
        Profile.score = 12000;
        Profile.HpBonus = 3;
        Level(1, quiet: true);
        CharacterScript.Instance.ShowShop();
        Host.Frame();
        // Joins the last character of the item's sprite name to its cost text: 0 can be bought
        // now, 1 cannot, because it costs more than the score or the item before it is unbought,
        // and 2 is bought and shows no cost.
        string State(string item) => Find<Image>(item).sprite.name.Last() + Find<Text>(item + "Cost").text;
        Assert.Equal(new[] { "010000", "130000", "2", "2", "2", "130000" },
            new[] { "Throwers1", "Throwers2", "Hp1", "Hp2", "Hp3", "Rockets1" }.Select(State));
        Assert.False(Find<Button>("BuyThrowers2").interactable);

        // Throwers1 costs 10000, leaving 12000 - 10000 = 2000; a second click on it changes
        // nothing.
        Host.Click("BuyThrowers1");
        Assert.Equal(1, Profile.ThrowersBonus);
        Assert.Equal(2000, Profile.score);
        Assert.Equal("2", State("Throwers1"));
        Assert.Equal("2000", Find<Text>("ShopScore").text);
        Host.Click("BuyThrowers1");
        Assert.Equal(1, Profile.ThrowersBonus);
        Profile.HpBonus = 0;
        Profile.score = 20000;
        // Profile was changed directly, so InitShop rebuilds the items; at 20000 Hp2 still shows 1
        // because Hp1 is unbought.
        ShopPanelScript.Instance.InitShop();
        Assert.Equal(new[] { "05000", "115000" }, new[] { "Hp1", "Hp2" }.Select(State));
        Profile.score = 2000;

        Host.Click("VideoAd");
        Assert.Equal(7000, Profile.score);
        Assert.False(GameObject.Find("VideoPanel"));

        Host.Click("Close");
        Assert.False(GameObject.Find("ShopPanel"));
        // The end screen comes about 3 s after the shop closes; the quiet level scored 0.
        Host.Run(3.1f);
        Assert.Equal("Complete", Find<Text>("FinalLabel").text);
        Assert.Equal("0", Find<Text>("Scores").text);
        Assert.True(GameObject.Find("NextLevel"));
        Assert.Equal(1, LevelsInfo.GetStatus(2));
    }

    [Fact]
    public void PauseResumeRestartMenuAndNextLevel()
    {
        Level(1, quiet: true);
        Host.Click("Pause");
        Assert.Equal(0, Time.timeScale);
        Assert.True(GameObject.Find("PausePanel"));
        Host.Click("Resume");
        Assert.Equal(1, Time.timeScale);
        Assert.False(GameObject.Find("PausePanel"));

        Host.Click("Pause");
        // Restart reloads Level1, printing its scene line a second time, and time runs again a
        // frame later.
        Host.Click("Restart");
        Host.Frame();
        Assert.Equal(2, Host.Lines.Count(l => l == "Scene: Level1"));
        Host.Frame();
        Assert.Equal(1, Time.timeScale);

        Host.Click("Pause");
        Host.Click("Menu");
        Host.Frame();
        Assert.Equal("Menu", Application.loadedLevelName);

        Level(1, quiet: true);
        GameMenu.Instance.OnNextLevel();
        Host.Frame();
        Host.Frame();
        Assert.True(GameObject.Find("LevelsPanel"));
    }

    [Fact]
    public void BackgroundsFillTheViewLeapfrogAndFollowTheLevel()
    {
        Level(1, quiet: true);
        var back1 = Find<SpriteRenderer>("Back1");
        var back2 = Find<SpriteRenderer>("Back2");
        Assert.Equal("location1", back1.sprite.name);
        // Back1 is 2 × 3.6 × 720 / 1280 = 4.05 wide and 14.4 high; Back2 sits 14.4 above it, and
        // after 3 s the two have swapped.
        Assert.Equal(2 * 3.6f * 720 / 1280, back1.bounds.size.x, 3);
        Assert.Equal(2 * 7.2f, back1.bounds.size.y, 3);
        Assert.Equal(back1.transform.position.y + 14.4f, back2.transform.position.y, 3);
        Assert.InRange(back1.transform.childCount, 0, 2);

        Host.Run(3);
        Assert.Equal(back2.transform.position.y + 14.4f, back1.transform.position.y, 3);

        // Levels 8 and 15 switch to location2 and location3; Back2's buildings take positions from
        // its Back2BuildingLocalPos set.
        Level(8, quiet: true);
        Assert.Equal("location2", Find<SpriteRenderer>("Back1").sprite.name);
        var set2 = Find<DynamicBackScript>("Back2").Back2BuildingLocalPos;
        var back2Now = Find<Transform>("Back2");
        var buildings = Enumerable.Range(0, back2Now.childCount).Select(back2Now.GetChild).ToArray();
        Assert.NotEmpty(buildings);
        Assert.All(buildings, b => Assert.Contains(b.localPosition, set2));
        Level(15, quiet: true);
        Assert.Equal("location3", Find<SpriteRenderer>("Back1").sprite.name);
    }

    [Fact]
    public void ExplosionRemovesItselfWhenItsAnimationEnds()
    {
        Level(1, quiet: true);
        var explosion = Object.Instantiate(LevelManagerScript.Instance.ExplosionPrefab);
        Host.Run(.4f);
        Assert.True(explosion);
        Host.Run(.2f);
        Assert.False(explosion);
    }

    [Fact]
    public void LeftShiftWritesAScreenshot()
    {
        Level(1, quiet: true);
        Host.Press(KeyCode.LeftShift);
        Host.Frame();
        // The path is the last printed line ending in .png, under the temporary
        // persistentDataPath.
        var path = Host.Lines.Last(l => l.EndsWith(".png"));
        Assert.StartsWith(Application.persistentDataPath, path);
        Assert.True(File.Exists(path));
    }

    [Fact]
    public void SoundManagerLivesAcrossScenesAndTheLevelPlaysItsMusic()
    {
        Menu();
        var sounds = SoundManagerScript.Instance;
        Level(1);
        Assert.Same(sounds, SoundManagerScript.Instance);
        Assert.True(sounds);
        Assert.True(Printed("Sound: game (volume 1)"));
        sounds.PlayClick();
        sounds.PlayRocket();
        sounds.PlayFail();
        sounds.PlayWin();
        sounds.PlayUpgrade();
        sounds.PlayExplosion();
        Assert.Equal(new[] { "click", "rocket", "fail", "win", "upgrade" },
            Host.Lines.Skip(Host.Lines.Count - 6).Take(5).Select(l => l.Split(' ')[1]));
        Assert.StartsWith("Sound: explosion", Host.Lines.Last());
    }
}
