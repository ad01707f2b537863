// The game's one scene (build index 0), built from the project's own classes as the engine's loader
// would build it from the scene file: the objects, their inspector values and the wiring between
// them. Art and sound are blank placeholders: sprites and clips with a name, clips with a length.
using System;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Build runs when scene 0 is loaded and creates the objects, prefabs and field references that the
/// game scripts read from their inspector fields.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// Engine.LoadScene(0) first kills the old scene's objects, then calls Build, then sends Awake
    /// to each MonoBehaviour in the scene list, so Build only sets fields and cannot rely on any
    /// Awake having run.
    /// </summary>
    public static void Register() => SceneManager.Register(0, Build);

    /// <summary>
    /// Objects made here join the scene at once; a null parent makes a root object, and a child
    /// counts as active only while its parent chain is active.
    /// </summary>
    static GameObject Make(string name, Transform parent, params Type[] types)
    {
        var g = new GameObject(name, types);
        g.transform.SetParent(parent);
        // Only the first SpriteRenderer gets a placeholder sprite named after the object, since
        // GetComponent returns the first match; the Spinning Enemy's second renderer keeps a null
        // sprite.
        if (g.GetComponent<SpriteRenderer>() is SpriteRenderer sprite) sprite.sprite = new Sprite(name);
        return g;
    }

    /// <summary>
    /// A black Text with a Shadow; alpha 0 keeps it out of the console's show listing, which prints
    /// only texts with alpha above 0, until a fade raises it. The Shadow is what Build's last step
    /// collects for the ColorInverter.
    /// </summary>
    static Text Label(string name, string text, Transform parent, float alpha = 1)
    {
        var label = Make(name, parent, typeof(Text), typeof(Shadow)).GetComponent<Text>();
        label.text = text;
        label.color = new Color(0, 0, 0, alpha);
        return label;
    }

    /// <summary>
    /// Passing enabled false leaves the Button disabled, as for Pause and Restart, until game code
    /// turns it on.
    /// </summary>
    static Button Wire(GameObject g, Action onClick, bool enabled = true)
    {
        var button = g.AddComponent<Button>();
        button.onClick.AddListener(onClick);
        button.enabled = enabled;
        return button;
    }

    /// <summary>
    /// Attaches a DOTweenAnimation ending at endAlpha after duration seconds, on the target's own
    /// object unless on names a host; Tween(score, "ScorePunch", 1, 0.2f, pause.gameObject) puts
    /// the score's tween on the pause label.
    /// </summary>
    static void Tween(Component target, string id, float endAlpha, float duration, GameObject on = null)
    {
        var tween = (on ?? target.gameObject).AddComponent<DOTweenAnimation>();
        tween.id = id;
        tween.target = target;
        tween.endValue = endAlpha;
        tween.duration = duration;
    }

    /// <summary>
    /// A prefab is a normal object taken out of the scene list, so it is never updated, collided or
    /// listed, and Build's Awake pass skips it; copies made by Instantiate get their own Awake.
    /// </summary>
    static GameObject Prefab(string name, params Type[] types) => Make(name, null, types).AsPrefab();

    /// <summary>
    /// Each power-up prefab is tagged with its own name, such as "Slow Motion", and gets a trigger
    /// of radius 0.3.
    /// </summary>
    static GameObject PowerUp(string name, string flag, GameObject particles, AudioClip picked)
    {
        var g = Prefab(name, typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(PowerupManager));
        g.tag = name;
        g.GetComponent<CircleCollider2D>().isTrigger = true;
        g.GetComponent<CircleCollider2D>().radius = 0.3f;
        var power = g.GetComponent<PowerupManager>();
        // flag must name a non-public instance field of PowerupManager; otherwise GetField returns
        // null and SetValue throws a NullReferenceException, which ends Build.
        typeof(PowerupManager).GetField(flag, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(power, true);
        power.particles = particles;
        power.picked = picked;
        return g;
    }

    static void Build()
    {
        // Placeholder clips keep only a name and a length in seconds.
        AudioClip click = new AudioClip("Click", 0.1f), nearMiss = new AudioClip("Near Miss", 0.5f), pick = new AudioClip("Pick", 0.3f);

        // The camera sits at z -10; Camera.main returns the first Camera found, which is this one,
        // and the visibility check compares only x and y against it.
        var camera = Make("Main Camera", null, typeof(Camera), typeof(CameraController), typeof(CameraFilterPack_TV_CompressionFX), typeof(CameraFilterPack_Color_Chromatic_Aberration));
        camera.transform.position = new Vector3(0, 0, -10);

        // Prefabs, outside the scene.
        var bitParticles = Prefab("Bit Particles", typeof(ParticleSystem));
        var enemyParticles = Prefab("Enemy Particles", typeof(ParticleSystem));
        var pickParticles = Prefab("Pick Particles", typeof(ParticleSystem));
        // The enemy has two BoxCollider2Ds, read back below in the order they were added: a solid
        // inner box and a larger trigger.
        var enemy = Prefab("Enemy", typeof(SpriteRenderer), typeof(ParticleSystem), typeof(BoxCollider2D), typeof(BoxCollider2D), typeof(Enemy));
        enemy.transform.localScale = new Vector3(3, 3, 1);
        var zones = enemy.GetComponents<BoxCollider2D>();
        // With the 3x scale, bounds grow threefold: the solid box is 0.6 world units wide and the
        // trigger is 1.8. Against the Bit's 0.3 box, centres must come within 0.45 for a collision
        // but only within 1.05 for the trigger, so the trigger is entered first.
        zones[0].size = new Vector2(0.2f, 0.2f);
        zones[1].size = new Vector2(0.6f, 0.6f);
        zones[1].isTrigger = true;
        enemy.GetComponent<Enemy>().destroyParticles = enemyParticles;
        enemy.GetComponent<Enemy>().explosionSound = new AudioClip("Explosion", 0.8f);
        var longEnemy = Prefab("Long Enemy", typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(LongEnemy));
        longEnemy.GetComponent<BoxCollider2D>().size = new Vector2(0.1f, 0.1f);
        // Two SpriteRenderers, read back in order as the ColorInverter's two bars.
        var spinningEnemy = Prefab("Spinning Enemy", typeof(SpriteRenderer), typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(SpinningEnemy));
        // All three power-ups share the same pick particles and pick sound.
        var powerUps = new[]
        {
            PowerUp("Multiplier", "isMultiplier", pickParticles, pick),
            PowerUp("Shield", "isShield", pickParticles, pick),
            PowerUp("Slow Motion", "isSlowMo", pickParticles, pick),
        };

        var bit = Make("Bit", null, typeof(SpriteRenderer), typeof(TrailRenderer), typeof(BoxCollider2D), typeof(BitController), typeof(DynamicObject));
        bit.tag = "Player";
        bit.GetComponent<BoxCollider2D>().size = new Vector2(0.3f, 0.3f);
        var controller = bit.GetComponent<BitController>();
        controller.speed = 5;
        controller.steer = 180;
        controller.destroyParticles = bitParticles;

        // Both spawners share the one enemy prefab and differ only in spawn height, 6 above and 6
        // below the origin.
        foreach (var (name, y) in new[] { ("Top Spawner", 6f), ("Bottom Spawner", -6f) })
        {
            var spawner = Make(name, null, typeof(EnemiesSpawner)).GetComponent<EnemiesSpawner>();
            spawner.enemy = enemy;
            spawner.ySpawnPosition = y;
        }
        var second = Make("Second Enemy Spawner", null, typeof(SecondEnemySpawner)).GetComponent<SecondEnemySpawner>();
        second.longEnemy = longEnemy;
        second.spinningEnemy = spinningEnemy;
        Make("Powerup Spawner", null, typeof(PowerupSpawner)).GetComponent<PowerupSpawner>().powerUps = powerUps;

        // The first point is a scene object, not a prefab, placed at (3, 2).
        var point = Make("Point", null, typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(Points));
        point.transform.position = new Vector3(3, 2, 0);
        point.GetComponent<CircleCollider2D>().isTrigger = true;
        point.GetComponent<CircleCollider2D>().radius = 0.3f;
        point.GetComponent<Points>().destroyParticles = pickParticles;
        point.GetComponent<Points>().picked = pick;
        Tween(point.GetComponent<SpriteRenderer>(), "Spawned", 1, 0.3f);

        // GetComponents returns the two AudioSources in the order they were added, so the first
        // plays effects and the second plays music; the console's show reads musicSource.
        var sound = Make("Sound Manager", null, typeof(SoundManager), typeof(AudioSource), typeof(AudioSource)).GetComponent<SoundManager>();
        var sources = sound.gameObject.GetComponents<AudioSource>();
        sound.efxSource = sources[0];
        sound.musicSource = sources[1];
        sound.musicClips = new[] { new AudioClip("Music A", 60), new AudioClip("Music B", 90) };

        // Manager, ColorInverter and Purchaser share one object, so each GetComponent call below
        // finds its single instance.
        var managers = Make("Manager", null, typeof(Manager), typeof(ColorInverter), typeof(Purchaser));
        var manager = managers.GetComponent<Manager>();
        var purchaser = managers.GetComponent<Purchaser>();
        manager.UIClick = click;
        manager.nearMiss = nearMiss;

        // Title screen.
        var start = Make("Start Canvas", null).transform;
        // A canvas is a bare object and its labels are children, so deactivating the canvas hides
        // them from Engine.Objects and from the click command.
        manager.startCanvas = start.gameObject;
        var panel = Make("Panel", start, typeof(Image)).GetComponent<Image>();
        var title = Label("Title", "BIT", start);
        manager.highscoreText = Label("Best", "", start);
        Wire(Label("Start", "START", start).gameObject, manager.StartGame);
        // The NO ADS label is also set further down as the manager's adsButton and the inverter's
        // purchaseNoAds.
        var noAds = Label("NoAds", "NO ADS", start);
        Wire(noAds.gameObject, manager.OpenPremium);
        var settings = Make("Settings", start, typeof(Image));
        // Wire returns the Button, and the manager keeps it as settingsButton.
        manager.settingsButton = Wire(settings, manager.Settings);
        var settingsPanel = Make("Settings Panel", start, typeof(Image)).GetComponent<Image>();
        // The panel starts transparent; SettingsIn and SettingsOut on the same object fade it to 1
        // and back to 0 in 0.5 s.
        settingsPanel.color = new Color(1, 1, 1, 0);
        Tween(settingsPanel, "SettingsIn", 1, 0.5f);
        Tween(settingsPanel, "SettingsOut", 0, 0.5f);
        var soundText = Label("Sound", "SOUND: ON", start);
        Wire(soundText.gameObject, manager.Mute);
        // The sound label carries both the Mute button and a ToggleSound that points back at its
        // own Text.
        soundText.gameObject.AddComponent<ToggleSound>().text = soundText;
        manager.qualityText = Label("Quality", "EFFECTS: ON", start);
        Wire(manager.qualityText.gameObject, manager.ChangeQuality);
        var invert = Label("Invert", "INVERT COLORS: OFF", start);
        manager.invertButton = Wire(invert.gameObject, manager.InvertColors);
        var info = Label("Info", "v1.0", start);

        // In game.
        var inGame = Make("Game Canvas", null).transform;
        manager.inGameCanvas = inGame.gameObject;
        // Score starts at alpha 0 and is stored in the manager and in the local at once; the
        // inverter gets it as well.
        var score = manager.scoreText = Label("Score", "0", inGame, 0);
        var pause = Label("Pause", "II", inGame, 0);
        manager.pauseButton = pause.gameObject;
        // Pause starts as a disabled button.
        Wire(pause.gameObject, manager.PauseGame, false);
        Tween(score, "ScorePunch", 1, 0.2f, pause.gameObject);
        // The order here fixes tutorialLeft, tutorialRight and tutorialPause at indices 0, 1 and 2
        // below.
        var tutorials = new[] { Label("Tutorial Left", "LEFT HALF: TURN LEFT", inGame, 0), Label("Tutorial Right", "RIGHT HALF: TURN RIGHT", inGame, 0), Label("Tutorial Pause", "TAP II TO PAUSE", inGame, 0) };
        foreach (var text in tutorials)
        {
            // Each tutorial gets two tweens on its own object: StartFade up to 1 over 1 s and
            // FadeAway down to 0 over 2 s.
            Tween(text, "StartFade", 1, 1);
            Tween(text, "FadeAway", 0, 2);
        }
        // Under the shared id StartFade, the title fades out while the score and pause labels fade
        // in.
        Tween(title, "StartFade", 0, 1);
        Tween(score, "StartFade", 1, 1);
        Tween(pause, "StartFade", 1, 1);
        // These labels keep alpha 1, so show lists them whenever their object and canvas are
        // active.
        manager.pauseText = Label("Paused", "PAUSED", inGame).gameObject;
        manager.shieldUI = Label("Shield UI", "SHIELD", inGame).gameObject;
        manager.slowmoUI = Label("Slow Motion UI", "SLOW MOTION", inGame).gameObject;
        manager.multiplierUI = Label("Multiplier UI", "x2", inGame).gameObject;
        // Near Miss starts empty and transparent, with three fades on its own object.
        var near = Label("Near Miss", "", inGame, 0);
        manager.nearMissText = near.gameObject;
        Tween(near, "NearMissIn", 1, 0.2f);
        Tween(near, "NearMissOut", 0, 0.3f);
        Tween(near, "StartFadeEnd", 1, 1);

        // End screen.
        var end = Make("End Canvas", null).transform;
        manager.endCanvas = end.gameObject;
        // shighscoreText is the end canvas's New Best label; it starts transparent and is faded in
        // by StartFadeEnd.
        manager.shighscoreText = Label("New Best", "", end, 0);
        Tween(manager.shighscoreText, "StartFadeEnd", 1, 1);
        var restart = Label("Restart", "RESTART", end, 0);
        manager.restartButton = restart.gameObject;
        // Restart, like Pause, starts disabled.
        Wire(restart.gameObject, manager.RestartGame, false);
        Tween(restart, "StartFadeEnd", 1, 1);

        // Premium panel: its picture changes every 2 s.
        var premium = Make("Premium Panel", null, typeof(Image), typeof(ImageJumper));
        manager.premiumPanel = premium;
        manager.adsButton = noAds.gameObject;
        var picture = premium.GetComponent<Image>();
        // The premium picture starts transparent; ImageJumper gets this Image and three
        // placeholder sprites.
        picture.color = new Color(1, 1, 1, 0);
        premium.GetComponent<ImageJumper>().thisImage = picture;
        premium.GetComponent<ImageJumper>().screens = new[] { new Sprite("Premium 1"), new Sprite("Premium 2"), new Sprite("Premium 3") };
        Tween(picture, "PremiumIn", 1, 0.3f);
        Tween(picture, "PremiumOut", 0, 0.3f);
        // Each premium label's tweens are hosted on the panel object, so the panel ends up with
        // eight DOTweenAnimations: its own two plus two for each of the three labels.
        foreach (var (name, onClick) in new (string, Action)[] { ("Buy", purchaser.BuyNoAds), ("Restore", purchaser.RestorePurchases), ("Close", manager.ClosePremium) })
        {
            // The object names stay Buy, Restore and Close, which is what the click command
            // matches; only the shown text is upper case.
            var label = Label(name, name.ToUpper(), premium.transform, 0);
            Wire(label.gameObject, onClick);
            Tween(label, "PremiumIn", 1, 0.3f, premium);
            Tween(label, "PremiumOut", 0, 0.3f, premium);
        }

        var inverter = managers.GetComponent<ColorInverter>();
        inverter.enemy = enemy.GetComponent<SpriteRenderer>();
        // bars[0] is the renderer that got the placeholder sprite in Make; bars[1] has none.
        var bars = spinningEnemy.GetComponents<SpriteRenderer>();
        inverter.spinningEnemy = bars[0];
        inverter.spinningEnemyTwo = bars[1];
        inverter.longEnemy = longEnemy.GetComponent<SpriteRenderer>();
        inverter.enemyParticles = enemyParticles.GetComponent<ParticleSystem>();
        inverter.playerParticles = bitParticles.GetComponent<ParticleSystem>();
        inverter.PPProfile = new PostProcessingProfile();
        // Takes a snapshot of the Shadows on active scene objects at this point: the 23 labels
        // made above, each with one Shadow. It must run after the last Label; a label made later,
        // or one on an inactive object, is not in the array.
        inverter.shadows = Engine.Objects.Select(g => g.GetComponent<Shadow>()).Where(s => s != null).ToArray();
        inverter.gameTitle = title;
        inverter.purchaseNoAds = noAds;
        inverter.invert = invert;
        inverter.score = score;
        inverter.tutorialLeft = tutorials[0];
        inverter.tutorialRight = tutorials[1];
        inverter.tutorialPause = tutorials[2];
        inverter.nearMiss = near;
        inverter.pause = pause;
        inverter.quality = manager.qualityText;
        inverter.soundToggle = soundText;
        inverter.info = info;
        inverter.settingsImage = settings.GetComponent<Image>();
        inverter.panelImage = panel;
    }
}
