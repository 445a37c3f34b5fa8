// The game's two scenes, built in code as the engine would load them from its scene files: the
// objects that the game's scripts expect, each public field wired. Sprites and clips are made here,
// sizes in world units; names are those that the click command takes.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Host builds each scene while its building flag is set, so Host.Wake returns at once and
/// Host.Print drops output. Awake and OnEnable therefore run only after the builder returns, when
/// every field below has been wired, and no script sees a half-built scene.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Scenes are indexed in the order they are added: Menu is 0, the index Program loads first,
    /// and Level1 is 1. Host.SceneIndex looks a scene up by these names.
    /// </summary>
    public static void Register()
    {
        Host.AddScene("Menu", Menu);
        Host.AddScene("Level1", Level);
    }

    /// <summary>
    /// The menu scene holds the energy bar, the ads object and five panels. Only LoadingPanel
    /// starts active; the main, settings, levels and exit panels start hidden.
    /// </summary>
    static void Menu()
    {
        Common();
        Add<AdsManager>("Ads");
        var energy = Add<Energy>("EnergyBar");
        energy.label = Add<Text>("EnergyLabel", energy.gameObject);
        var menu = Add<MainMenu>("Menu");
        var levels = menu.gameObject.AddComponent<LevelsInfo>();
        menu.hasLevels = menu.useEnergy = true;
        menu.energyBar = energy.gameObject;
        menu.BackgroundImage = Add<Image>("Background");

        menu.loadingPanel = Obj("LoadingPanel");
        menu.notify = Add<Text>("Notify", menu.loadingPanel);
        // Confirm calls the same BackButton handler as the Back buttons. It is made inside
        // LoadingPanel and then hidden on its own, so showing the panel alone does not show it.
        menu.confirmButton = Btn("Confirm", menu.loadingPanel, menu.BackButton).gameObject;
        menu.confirmButton.SetActive(false);

        menu.mainPanel = Obj("MainPanel", null, false);
        Btn("Play", menu.mainPanel, menu.PlayButton);
        Btn("Settings", menu.mainPanel, menu.SettingsButton);
        Btn("Exit", menu.mainPanel, menu.ExitButton);
        // Sound gets no listener here; only the reference is handed to MainMenu.
        menu.SoundButton = Btn("Sound", menu.mainPanel, null);

        menu.settingsPanel = Obj("SettingsPanel", null, false);
        var rate = Add<RateButton>("RateButton", menu.settingsPanel);
        // Range(1, 5) yields 1 to 5, giving five star buttons, Star1 to Star5, with no listeners,
        // as children of the RateButton object.
        rate.stars = Enumerable.Range(1, 5).Select(i => Btn("Star" + i, rate.gameObject, null).gameObject).ToArray();
        rate.rateLabel = Add<Text>("RateLabel", rate.gameObject);
        rate.fill = new Sprite("star_fill", .5f, .5f);
        rate.empty = new Sprite("star_empty", .5f, .5f);
        var follow = Add<FollowUs>("FollowUs", menu.settingsPanel);
        // FollowUs carries its own Button on the same object. Host.Click takes the object's own
        // Button first, so "click FollowUs" calls OnClick directly.
        follow.gameObject.AddComponent<Button>().onClick.AddListener(follow.OnClick);
        Btn("Back", menu.settingsPanel, menu.BackButton);

        menu.levelsPanel = Obj("LevelsPanel", null, false);
        levels.container = Obj("Levels", menu.levelsPanel);
        // SettingsPanel and LevelsPanel both have a button named Back, as PausePanel and EndPanel
        // both have Restart and Menu. A click by name relies on only one of those panels being
        // active at a time.
        Btn("Back", menu.levelsPanel, menu.BackButton);
        levels.levelsCount = 20;
        // The level button is a template made through Host.Prefab rather than Obj. When it is
        // copied through Host.Clone, the whole object comes along, with its Image, its Animator
        // and its Button child. Clone's field remapping makes references inside the copy point at
        // the copy's own parts.
        var levelButton = Host.Prefab("Level");
        levels.buttonPrefab = levelButton.AddComponent<Level>();
        levelButton.AddComponent<Image>();
        levelButton.AddComponent<Animator>();
        Btn("Button", levelButton, null);

        menu.exitPanel = Obj("ExitPanel", null, false);
    }

    /// <summary>
    /// The level scene holds the game panels, the shop, the level manager with its building, enemy
    /// and explosion prefabs, the player helicopter and two background objects linked to each
    /// other.
    /// </summary>
    static void Level()
    {
        Common();
        var game = Add<GameMenu>("GameMenu");
        game.winMessage = "Complete";
        game.lostMessage = "Game over";
        var gamePanel = game.gamePanel = Obj("GamePanel");
        Btn("Pause", gamePanel, game.OnPause);
        var pause = game.pausePanel = Obj("PausePanel", null, false);
        Btn("Resume", pause, game.OnBack);
        Btn("Restart", pause, game.OnRestart);
        Btn("Menu", pause, game.OnMenu);
        var end = game.endPanel = Obj("EndPanel", null, false);
        game.finalLabel = Add<Text>("FinalLabel", end);
        game.nextLevelButton = Btn("NextLevel", end, game.OnNextLevel).gameObject;
        Btn("Restart", end, game.OnRestart);
        Btn("Menu", end, game.OnMenu);
        game.scoresLabel = Add<Text>("Scores", Obj("ScoresBox", end));
        // The end screen has no star images in this scene, so the array is empty rather than null.
        game.stars = new Image[0];

        var shop = Add<ShopPanelScript>("ShopPanel");
        game.ShopPanel = shop.gameObject;
        shop.ScoreText = Add<Text>("ShopScore", shop.gameObject);
        shop.CloseBtn = Btn("Close", shop.gameObject, null);
        shop.Items = new[] { "Throwers1", "Throwers2", "Hp1", "Hp2", "Hp3", "Rockets1" }.Select((name, i) =>
        {
            var item = Add<ShopItemScript>(name, shop.gameObject);
            // The first number groups the items: i below 2 gives 0 for Throwers1 and Throwers2, i
            // below 5 gives 1 for Hp1 to Hp3, and Rockets1 gets 2. The second number is the last
            // digit minus '1', so Throwers2 gets 1, Hp3 gets 2 and Rockets1 gets 0.
            item.Index = new Vector2(i < 2 ? 0 : i < 5 ? 1 : 2, name.Last() - '1');
            item.BonusImage = item.gameObject.AddComponent<Image>();
            item.BonusCost = Add<Text>(name + "Cost", item.gameObject);
            item.BuyButton = Btn("Buy" + name, item.gameObject, null);
            return item;
        }).ToArray();
        shop.VideoPanel = Obj("VideoPanel", shop.gameObject);
        shop.VideoAdButton = Btn("VideoAd", shop.VideoPanel, null);
        shop.ContinueButton = Btn("Continue", shop.VideoPanel, null);
        // The shop is hidden only after it is fully built. Host.Wake skips inactive objects, so
        // the shop's scripts do not Awake until it is shown.
        shop.gameObject.SetActive(false);

        var manager = Add<LevelManagerScript>("LevelManager");
        manager.TimeLabel = Add<Text>("TimeLabel", gamePanel);
        manager.ScoreLabel = Add<Text>("ScoreLabel", gamePanel);
        // The Prefab helper takes each sprite name from the lowercased object name, so these are
        // "house" (1 by 1.5) and "tower" (0.8 by 2.5).
        manager._buildingPrefabs = new Object[] { Prefab("House", 1, 1.5f), Prefab("Tower", .8f, 2.5f) };
        manager.EnemyPrefs = new Object[] { Enemy("Drone", .6f, .5f), Enemy("Plane", 1, .5f) };
        var explosion = Prefab("Explosion", 1, 1);
        // The clip event calls OnAnimEnd on the explosion's scripts half a second after a copy
        // wakes. The copy's Animator time starts at zero because Host.Clone skips NonSerialized
        // fields.
        explosion.AddComponent<Animator>().events.Add((.5f, "OnAnimEnd"));
        explosion.AddComponent<ExplosionScript>();
        manager.ExplosionPrefab = explosion;

        // The player's hit box is its 1 by 1 heli1 sprite, because Collider2D.Box takes the bounds
        // of the object's renderer.
        var player = Obj("Player");
        player.tag = "Player";
        var heli = player.AddComponent<CharacterScript>();
        Sprite(player, "heli1", 1, 1);
        player.AddComponent<Animator>();
        player.AddComponent<Collider2D>();
        Sprite(Obj("Rotor", player), "rotor", 1, .2f);
        // The three throwers sit 0.5 units above the helicopter at x 0, -0.3 and 0.3, and are
        // named Thrower1 to Thrower3.
        heli.RocketThrowers = new[] { 0, -.3f, .3f }.Select((x, i) =>
        {
            var thrower = Obj("Thrower" + (i + 1), player).transform;
            thrower.localPosition = new Vector3(x, .5f, 0);
            return thrower;
        }).ToArray();
        heli.HeliStates = new[] { 1, 2, 3 }.Select(i => new Sprite("heli" + i, 1, 1)).ToArray();
        heli.LifeImages = new[] { 1, 2, 3, 4 }.Select(i => Add<Image>("Life" + i, gamePanel)).ToArray();
        // HpSprites index 0 is the empty life icon and index 1 the full one, for the four images
        // Life1 to Life4.
        heli.HpSprites = new[] { new Sprite("life_empty", .3f, .3f), new Sprite("life_full", .3f, .3f) };
        heli.HelicopterSound = Sound("Helicopter", player, "helicopter");
        var sound = heli.HelicopterSound.GetComponent<AudioSource>();
        // This overrides the playOnAwake = false that Sound set, so the helicopter loop starts as
        // soon as the player wakes. AudioSource.OnWake calls Play in that case.
        sound.loop = sound.playOnAwake = true;
        // The rocket template is 0.15 by 0.4 units. Host moves it each frame by its Rigidbody2D
        // velocity, and its collider takes part in Host's trigger checks.
        var rocket = Prefab("Projectile", .15f, .4f);
        rocket.tag = "Projectile";
        rocket.AddComponent<Rigidbody2D>();
        rocket.AddComponent<Collider2D>();
        rocket.AddComponent<ProjectileScript>().Speed = 10;
        heli.ProjectilePrefab = rocket;

        // Each background is 4 by 8 units and points at the other one: Back1 links Back2 and Back2
        // links Back1. Each location sprite has its own set of building positions.
        var backs = new[] { Obj("Back1"), Obj("Back2") };
        for (int i = 0; i < 2; i++)
        {
            Sprite(backs[i], "location1", 4, 8);
            var back = backs[i].AddComponent<DynamicBackScript>();
            back.LinkedBack = backs[1 - i].transform;
            back.LocationSprites = new[] { 1, 2, 3 }.Select(n => new Sprite("location" + n, 4, 8)).ToArray();
            back.Back1BuildingLocalPos = new[] { new Vector3(-1, -2, 0), new Vector3(1, 0, 0), new Vector3(-1, 2, 0) };
            back.Back2BuildingLocalPos = new[] { new Vector3(1, -3, 0), new Vector3(-1, -1, 0), new Vector3(1, 1, 0), new Vector3(-1, 3, 0) };
            back.Back3BuildingLocalPos = new[] { new Vector3(0, -2, 0), new Vector3(-1, 1, 0), new Vector3(1, 2, 0) };
        }
    }

    /// <summary>What both scenes hold: the camera, the sound manager and the music.</summary>
    static void Common()
    {
        var camera = Add<Camera>("Main Camera");
        camera.tag = "MainCamera";
        // An orthographic size of 3.6 shows 7.2 world units from top to bottom. The width is that
        // height times the screen's aspect ratio, and Host's visibility checks use this view.
        camera.orthographicSize = 3.6f;
        camera.transform.position = new Vector3(0, 0, -10);
        var sounds = Add<SoundManagerScript>("SoundManager");
        var parent = sounds.gameObject;
        sounds.Explosions = new[] { Sound("Explosion1", parent, "explosion1"), Sound("Explosion2", parent, "explosion2") };
        sounds.Rocket = Sound("Rocket", parent, "rocket");
        sounds.Click = Sound("Click", parent, "click");
        sounds.Fail = Sound("Fail", parent, "fail");
        sounds.Win = Sound("Win", parent, "win");
        sounds.Upgrade = Sound("Upgrade", parent, "upgrade");
        // With playOnAwake off, the music starts only when something calls MMusic.play. The Music
        // object built by the second scene destroys itself in Awake, because MMusic.Instance
        // already holds the first one.
        Add<MMusic>("Music").GetComponent<AudioSource>().playOnAwake = false;
    }

    /// <summary>
    /// The object is parented and deactivated while still being built. Waking is left to Host once
    /// the builder returns, and an inactive object wakes later, when it is shown.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent) go.transform.parent = parent.transform;
        go.SetActive(active);
        return go;
    }

    static T Add<T>(string name, GameObject parent = null) where T : Component => Obj(name, parent).AddComponent<T>();

    /// <summary>
    /// Each button gets an Image as well. A null click leaves the button without a listener, so its
    /// field can be wired by the script that owns it.
    /// </summary>
    static Button Btn(string name, GameObject parent, Action click)
    {
        var button = Add<Button>(name, parent);
        button.gameObject.AddComponent<Image>();
        if (click != null) button.onClick.AddListener(click);
        return button;
    }

    /// <summary>
    /// The width and height are in world units, and the sprite bounds are centred on the object. A
    /// 4 by 8 sprite spans from -2 to 2 in x and from -4 to 4 in y around the position.
    /// </summary>
    static void Sprite(GameObject go, string sprite, float width, float height) =>
        go.AddComponent<SpriteRenderer>().sprite = new Sprite(sprite, width, height);

    /// <summary>
    /// The sprite is named after the lowercased object name, so "Drone" draws "drone". The object
    /// is made through Host.Prefab, not Obj, as a template to copy.
    /// </summary>
    static GameObject Prefab(string name, float width, float height)
    {
        var prefab = Host.Prefab(name);
        Sprite(prefab, name.ToLower(), width, height);
        return prefab;
    }

    /// <summary>
    /// Enemies get the Enemy tag and a collider as large as their sprite, for example 1 by 0.5
    /// units for Plane.
    /// </summary>
    static GameObject Enemy(string name, float width, float height)
    {
        var enemy = Prefab(name, width, height);
        enemy.tag = "Enemy";
        enemy.AddComponent<Collider2D>();
        enemy.AddComponent<EnemyScript>();
        return enemy;
    }

    /// <summary>
    /// Each effect has its own clip and stays silent until MSound.play is called. GetComponent
    /// relies on MSound's RequireComponent having added the AudioSource.
    /// </summary>
    static MSound Sound(string name, GameObject parent, string clip)
    {
        var sound = Add<MSound>(name, parent);
        var source = sound.GetComponent<AudioSource>();
        source.clip = new AudioClip(clip);
        source.playOnAwake = false;
        return sound;
    }
}
