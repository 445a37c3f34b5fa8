/*
 * Builds small scenes by hand with the GameTest helpers (Sprite, Host.Prefab, Find) and checks
 * single scripts and the numbers they compute. Many tests add components to fresh GameObjects,
 * step time with Host.Frame or Host.Run, and assert positions, sorting, sprites, or the lines the
 * host prints for sounds, questions and URLs. Private members of EnemyScript and
 * LevelManagerScript are reached by reflection, and Level or Menu loads a scene first where a test
 * needs level state or saved levels.
 */
using System;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The scripts that the game's scenes do not use, each in a small scene of its own, and the rules
/// that the level's jobs rest on.
/// </summary>
public class ScriptTests : GameTest
{
    /// <summary>
    /// Tagged MainCamera; a half-height of 3.6 makes the view 7.2 units tall and, at the 720 by
    /// 1280 view shape, 4.05 wide, the world view area these tests assert.
    /// </summary>
    static Camera MainCamera()
    {
        var camera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        camera.orthographicSize = 3.6f;
        camera.transform.position = new Vector3(0, 0, -10);
        return camera;
    }

    [Fact]
    public void ScrollingLayerFillsTheViewAndLoopsItsParts()
    {
        MainCamera();
        var area = MApplication.instance.worldViewArea;
        var player = new GameObject("Player") { tag = "Player" }.AddComponent<Rigidbody2D>();
        var back = new GameObject("BackCamera").AddComponent<Camera>();
        back.orthographicSize = 3.6f;
        var layer = new GameObject("Layer").AddComponent<ScrollingScript>();
        layer.isLooping = true;
        layer.direction = new Vector2(-1, 0);
        // Each 2-by-2 part ends up scaled by 3.6 to fill the 7.2 view height, so the parts are
        // laid 7.2 apart, with the first centred in the view area.
        var parts = new[] { 0, 1, 2 }.Select(i => Sprite("Part" + i, 2, 2, new Vector3(i, 0, 0))).ToArray();
        foreach (var part in parts)
        {
            part.AddComponent<MSprite>();
            part.transform.parent = layer.transform;
        }
        Host.Frame();
        Assert.Equal(4.05f, area.width, 3);
        Assert.All(parts, p => Assert.Equal(3.6f, p.transform.localScale.x, 3));
        Assert.Equal(area.x + area.width / 2, parts[0].transform.position.x, 3);
        Assert.Equal(parts[0].transform.position.x + 7.2f, parts[1].transform.position.x, 3);

        // The layer moves with the player's speed along its direction: 30 units per second for .1
        // seconds shifts the parts 3 to the left.
        player.velocity = new Vector2(30, 0);
        Host.Run(.1f);
        Assert.Equal(area.x + area.width / 2 - 3, parts[0].transform.position.x, 3);
        // After .3 seconds in all, the first part has moved 9 and left the view, so the loop
        // places it 7.2 beyond the last part.
        Host.Run(.2f);
        Assert.Equal(parts[2].transform.position.x + 7.2f, parts[0].transform.position.x, 3);
    }

    [Fact]
    public void FireBreathBurnsAnObjectOnceAndItsEventsSwitchTheCollider()
    {
        var breath = Sprite("Breath", 1, 1, Vector3.zero);
        var collider = breath.AddComponent<Collider2D>();
        var fire = breath.AddComponent<FireBreathScript>();
        fire.ScoreText = new GameObject("Score").AddComponent<Text>();
        var flame = Host.Prefab("Flame");
        flame.AddComponent<SpriteRenderer>();
        new GameObject("Spark").AddComponent<SpriteRenderer>().transform.parent = flame.transform;
        fire.FirePrefabs = new Object[] { flame };
        fire.ScoreTextPrefab = Host.Prefab("Popup");
        fire.BurnSound = new GameObject("Burn").AddComponent<MSound>();
        fire.BurnSound.GetComponent<AudioSource>().clip = new AudioClip("burn");
        // Animator events at .5 and .6 seconds call DisableCollider and then EnableCollider on the
        // breath.
        breath.AddComponent<Animator>().events.AddRange(new[] { (.5f, "DisableCollider"), (.6f, "EnableCollider") });
        Host.Frame();

        // The house overlaps the breath at x .5, so the next frame burns it: sprite swapped, tag
        // cleared to Untagged, burn sound at volume 1, and a popup and flame spawned with the
        // flame parts sorted on Main at order 3.
        var house = Sprite("house", 1, 1, new Vector3(.5f, 0, 0));
        house.tag = "Object";
        house.AddComponent<Collider2D>();
        Host.Frame();
        Assert.Same(Resources.Load<Sprite>("art/house_2"), house.GetComponent<SpriteRenderer>().sprite);
        Assert.NotNull(house.GetComponent<SpriteRenderer>().sprite);
        Assert.Equal("Untagged", house.tag);
        Assert.True(Printed("Sound: burn (volume 1)"));
        Assert.True(GameObject.Find("Popup"));
        Assert.All(new[] { "Flame", "Spark" }.Select(Find<SpriteRenderer>), r => Assert.Equal(("Main", 3), (r.sortingLayerName, r.sortingOrder)));

        // Leaving and touching the breath again must not burn the untagged house a second time;
        // the score reads 100.
        house.transform.position = new Vector3(5, 0, 0);
        Host.Frame();
        house.transform.position = Vector3.zero;
        Host.Frame();
        Assert.Equal("100", fire.ScoreText.text);

        Host.Run(.5f);
        Assert.False(collider.enabled);
        Host.Run(.1f);
        Assert.True(collider.enabled);
    }

    [Fact]
    public void ExitDialogAsksQuitsOrHides()
    {
        var dialog = new GameObject("Exit").AddComponent<MExit>();
        MButton Button(string name)
        {
            var button = new GameObject(name).AddComponent<MButton>();
            button.transform.parent = dialog.transform;
            return button;
        }
        dialog.accessBtn = Button("Yes");
        dialog.cancelBtn = Button("No");
        var question = new GameObject("Question");
        question.AddComponent<TextMesh>();
        dialog.text = question.AddComponent<MLabel>();
        dialog.back = Sprite("Backdrop", 4, 8, Vector3.zero);
        dialog.back.AddComponent<MSprite>();
        Host.Frame();
        // On its first frame the dialog prints its question and dims the backdrop to half alpha.
        Assert.True(Printed("Question: Are you sure?"));
        Assert.Equal(.5f, dialog.back.GetComponent<SpriteRenderer>().color.a);

        // No deactivates the dialog without quitting, so GameObject.Find no longer returns it; the
        // test reactivates it before pressing Yes.
        Host.Click("No");
        Assert.False(GameObject.Find("Exit"));
        Assert.False(Host.Quit);
        dialog.gameObject.SetActive(true);
        Host.Click("Yes");
        Assert.True(Host.Quit);
    }

    [Fact]
    public void LabelKeepsRightOfItsParentAndSetsItsSorting()
    {
        var parent = new GameObject("Parent");
        parent.transform.position = new Vector3(1, 0, 0);
        var label = new GameObject("Label");
        label.transform.parent = parent.transform;
        label.AddComponent<TextMesh>().text = "abcd";
        var up = label.AddComponent<LabelUpUi>();
        up.order = 5;
        up.layer = 2;
        up.sortingLayerName = "UI";
        label.AddComponent<LabelResize>();
        Host.Frame();
        // Trace: parent x 1, plus an offset of .6, plus .15 for each of the four characters gives
        // 2.2; sorting order, layer ID and layer name come from the LabelUpUi fields.
        Assert.Equal(1 + .6f + 4 * .15f, label.transform.position.x, 3);
        var renderer = label.GetComponent<MeshRenderer>();
        Assert.Equal((5, 2, "UI"), (renderer.sortingOrder, renderer.sortingLayerID, renderer.sortingLayerName));

        // A new text and a moved parent are picked up on the next frame: 2 + .6 + 2 × .15 = 2.9.
        up.text = "ab";
        parent.transform.position = new Vector3(2, 0, 0);
        Host.Frame();
        Assert.Equal(2 + .6f + 2 * .15f, label.transform.position.x, 3);
    }

    [Fact]
    public void SoundPlayerScalesByTheEffectsVolume()
    {
        var player = new GameObject("Sounds").AddComponent<SoundPlayer>();
        Host.Frame();
        var clip = new AudioClip("beep");
        MSound.volume = .5f;
        player.Play(clip);
        player.Play(clip, .5f);
        player.PlayAtPoint(clip, Vector3.zero);
        player.PlayAtPoint(clip, .5f, Vector3.zero);
        // The fourth space-separated token of each host line is the volume: the effects volume .5,
        // times the optional .5 where one is given, yields .25, for plain and point plays alike.
        Assert.Equal(new[] { "0.5", "0.25", "0.5", "0.25" }, Host.Lines.Select(l => l.Split(' ')[3].TrimEnd(')')));
    }

    [Fact]
    public void TimerCallsItsHandlerCountTimesUntilStoppedOrPaused()
    {
        var timer = new GameObject("Timer").AddComponent<Timer>();
        int calls = 0;
        timer.timerHandler = t => calls++;
        // Three calls 100 apart: .25 seconds yields two calls, at .1 and .2, which fits
        // milliseconds, and another second adds only the third because the count is reached.
        timer.newTimer(3, 100);
        timer.start();
        Host.Run(.25f);
        Assert.Equal(2, calls);
        Host.Run(1);
        Assert.Equal(3, calls);

        timer.newTimer(5, 100);
        timer.start();
        Host.Run(.15f);
        // Stopping after .15 seconds, and pausing below, both hold the count at the one call
        // already made.
        timer.stop();
        Host.Run(1);
        Assert.Equal(4, calls);

        timer.newTimer(5, 100);
        timer.start();
        Host.Run(.15f);
        timer.pause();
        Host.Run(1);
        Assert.Equal(5, calls);
    }

    [Fact]
    public void BezierPointWalksTheCurveAtNearConstantSpeed()
    {
        // Three points at the origin and an end at x 3 make a straight curve of length 3; the raw
        // cubic x = 3t³ gives .375 at t .5, so the asserted 1.5 and 2.25 show point steps by
        // distance along the curve.
        var curve = new LTBezier(Vector3.zero, Vector3.zero, Vector3.zero, new Vector3(3, 0, 0), .01f);
        Assert.Equal(3, curve.length, 3);
        Assert.Equal(0, curve.point(0).x, 3);
        Assert.Equal(1.5f, curve.point(.5f).x, 1);
        Assert.Equal(2.25f, curve.point(.75f).x, 1);
        Assert.Equal(3, curve.point(1).x, 3);
    }

    [Fact]
    public void TestMeshBuildsItsTriangle()
    {
        var go = new GameObject("Mesh");
        go.AddComponent<MeshFilter>();
        go.AddComponent<MeshRenderer>();
        go.AddComponent<MyTestMesh>();
        go.transform.position = new Vector3(4, 4, 0);
        Host.Frame();
        var mesh = go.GetComponent<MeshFilter>().mesh;
        Assert.Equal(new[] { 0, 1, 2 }, mesh.triangles);
        // The vertices span x -2 to 1 and y -1 to 1, giving bounds 3 by 2, and the script puts the
        // object back at x 0 though the test placed it at 4.
        Assert.Equal(new[] { (-1f, 1f), (1f, 1f), (-2f, -1f) }, mesh.vertices.Select(v => (v.x, v.y)));
        Assert.Equal(new[] { (0f, 1f), (1f, 1f), (0f, 0f) }, mesh.uv.Select(v => (v.x, v.y)));
        Assert.Equal((3f, 2f), (go.GetComponent<MeshRenderer>().bounds.size.x, go.GetComponent<MeshRenderer>().bounds.size.y));
        Assert.Equal(Vector3.zero.x, go.transform.position.x);
    }

    [Fact]
    public void RendererIsVisibleWhileItsBoxIsInTheView()
    {
        var camera = MainCamera();
        camera.orthographicSize = 1;
        // With half-height 1 and the 9:16 view shape the view reaches x ±.5625: the unit box at x
        // .9 starts at .4 and overlaps, at 1.1 it starts at .6 and misses, and at y -1.4 its top
        // edge of -.9 is still inside.
        var box = Sprite("Box", 1, 1, new Vector3(.9f, 0, 0)).GetComponent<SpriteRenderer>();
        Assert.True(box.IsVisibleFrom(camera));
        box.transform.position = new Vector3(1.1f, 0, 0);
        Assert.False(box.IsVisibleFrom(camera));
        box.transform.position = new Vector3(0, -1.4f, 0);
        Assert.True(box.IsVisibleFrom(camera));
    }

    [Fact]
    public void ApplicationReadsTheProfileLevelsAndLanguageAndFitsTheScreen()
    {
        MainCamera().orthographicSize = 5;
        // The MApplication constructor is not public, hence Activator with nonPublic true;
        // building it must print no "Error" line.
        var app = (MApplication)Activator.CreateInstance(typeof(MApplication), true);
        Assert.DoesNotContain(Host.Lines, l => l.StartsWith("Error"));
        Assert.Equal(20, app.levelsInfo.levels.Count);
        // currentLevelInfo indexes the 20 levels from 0; 20 and -1 fall outside and give null.
        app.currentLevel = 19;
        Assert.Same(app.levelsInfo.levels[19], app.currentLevelInfo);
        app.currentLevel = 20;
        Assert.Null(app.currentLevelInfo);
        app.currentLevel = -1;
        Assert.Null(app.currentLevelInfo);
        // The world view area stays -2.025, -3.6, 4.05, 7.2 here even though the camera
        // half-height is 5.
        Assert.Equal((0f, 0f, 720f, 1280f), (app.viewArea.x, app.viewArea.y, app.viewArea.width, app.viewArea.height));
        Assert.Equal(1, app.scaleFactor);
        var area = app.worldViewArea;
        Assert.Equal(new[] { -2.025, -3.6, 4.05, 7.2 }, new[] { area.x, area.y, area.width, area.height }.Select(v => Math.Round(v, 3)));

        // The profile setters are persisted: after a reload, a new BaseProfile reads HpBonus 2,
        // and sound off shows as music volume 0.
        app.profile.HpBonus = 2;
        app.profile.IsSound = false;
        Host.ReloadPrefs();
        Assert.Equal(2, new BaseProfile().HpBonus);
        Assert.Equal(0, new BaseProfile().musicVolume);
    }

    [Theory]
    [InlineData(0, 1)]
    [InlineData(10, 3)]
    [InlineData(20, 6)]
    public void EnemyEasesWidenWithTheLevel(int level, int eases)
    {
        LevelsInfo.LoadLevel(level);
        var enemy = new GameObject("Enemy").AddComponent<EnemyScript>();
        var choose = typeof(EnemyScript).GetMethod("ChooseEaseType", BindingFlags.NonPublic | BindingFlags.Instance);
        // Two hundred calls of the private ChooseEaseType collect the distinct eases, which must
        // be the first values of Ease in declaration order: one at level 0, three at 10, six at
        // 20.
        var chosen = Enumerable.Range(0, 200).Select(i => (Ease)choose.Invoke(enemy, null)).Distinct().ToList();
        Assert.Equal(Enum.GetValues<Ease>().Take(eases), chosen.OrderBy(e => e));
    }

    [Fact]
    public void SpawnGapsShortenWithTheLevelAndTheShortestGrowsWithTime()
    {
        Level(10);
        // The player's collider is switched off for the five-second run below.
        Find<Collider2D>("Player").enabled = false;
        float Field(string name) => (float)typeof(LevelManagerScript)
            .GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(LevelManagerScript.Instance);
        // Level 10 sets a longest gap of 3 seconds and a length of 160, and the first spawn timer
        // falls between .5 and 3.
        Assert.Equal(3, Field("_maxObjSpawnTime"), 3);
        Assert.Equal(160, Field("_levelLength"));
        Assert.InRange(Field("_spawnTimer"), .5f, 3);
        Host.Run(5.05f);
        // After about five seconds the shortest gap has grown from .5 to .5 + 2.5 / 160 / 5, about
        // .5031.
        Assert.Equal(.5f + 2.5f / 160 / 5, Field("_minObjSpawnTime"), 5);
    }

    [Fact]
    public void StatusesMarkTheLastUnlockedLevel()
    {
        Menu();
        // On a fresh save level 1 is the last unlocked; after levels 2 and 3 get status 1 and
        // prefs reload, only level 3 is.
        Assert.True(LevelsInfo.IsLastUnlockedLevel(1));
        LevelsInfo.SetStatus(2, 1);
        LevelsInfo.SetStatus(3, 1);
        Host.ReloadPrefs();
        Assert.Equal(new[] { false, false, true, false }, new[] { 1, 2, 3, 4 }.Select(LevelsInfo.IsLastUnlockedLevel));
    }
}
