using System;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>One test a job of the game, in the order of the jobs' list.</summary>
public class JobTests : GameTest
{
    [Fact]
    public void TitleScreenAppliesTheSavedSettings()
    {
        ZPlayerPrefs.SetInt("Invert", 1);
        ZPlayerPrefs.SetInt("Quality", 1);
        ZPlayerPrefs.SetFloat("HighScore", 7);
        ZPlayerPrefs.SetFloat("NoAds", 1);
        // The constructor loaded the scene before these values were saved, so a second load is
        // needed for the start code to read them.
        Reload();

        Assert.Equal(Color.black, Camera.backgroundColor);
        Assert.Equal("INVERT COLORS: ON", TextOf("Invert"));
        Assert.True(Camera.GetComponent<CameraFilterPack_TV_CompressionFX>().enabled);
        // Compared exactly, with no tolerance, so the game must set Parasite to 0.3f itself.
        Assert.Equal(0.3f, Camera.GetComponent<CameraFilterPack_TV_CompressionFX>().Parasite);
        Assert.Equal("Best: 7", TextOf("Best"));
        Assert.True(SoundManager.instance.musicSource.isPlaying);
        Assert.Contains(SoundManager.instance.musicSource.clip, SoundManager.instance.musicClips);
    }

    [Fact]
    public void StartButtonStartsTheGameAfterOneSecond()
    {
        Click("Start");
        Assert.Equal("Click", SoundManager.instance.efxSource.clip.name);
        // Right after the click Bit is still dead, since the start is delayed.
        Assert.True(Bit.isDead);
        Engine.Run(1.05f);

        Assert.False(Bit.isDead);
        Assert.Null(Find("Start Canvas"));
        Assert.True(Find("Pause").GetComponent<Button>().enabled);
        Assert.Contains(Engine.Objects, g => g.name == "Enemy(Clone)" && g.transform.position.y > 0);
        Assert.Contains(Engine.Objects, g => g.name == "Enemy(Clone)" && g.transform.position.y < 0);
        Assert.True(Alpha("Tutorial Left") > 0.9f);
    }

    [Fact]
    public void ArrowKeysAndTouchesSteerBit()
    {
        StartGame();
        // Records Bit's z angle, holds the given input for 0.25 s, then releases everything and
        // returns the change; clearing inside the helper keeps one case's input out of the next.
        float Turn(Action hold)
        {
            float before = Bit.transform.rotation.angle;
            hold();
            Engine.Run(0.25f);
            Input.held.Clear();
            Input.touches = new Touch[0];
            return Bit.transform.rotation.angle - before;
        }

        // A held arrow turns 45 degrees in 0.25 s, 180 degrees a second, left positive; precision
        // 1 makes Assert.Equal round both values to one decimal place, and both arrows together
        // cancel to 0.
        Assert.Equal(45, Turn(() => Input.held.Add(KeyCode.LeftArrow)), 1);
        Assert.Equal(-45, Turn(() => Input.held.Add(KeyCode.RightArrow)), 1);
        Assert.Equal(0, Turn(() => { Input.held.Add(KeyCode.LeftArrow); Input.held.Add(KeyCode.RightArrow); }), 1);
        // With the stub screen 1920 wide, a touch at x 100 lies in the left half and turns like
        // LeftArrow, 1800 turns like RightArrow, and 960, exactly half the width, gives no turn.
        Assert.Equal(45, Turn(() => Input.touches = new[] { new Touch { position = new Vector2(100, 500) } }), 1);
        Assert.Equal(-45, Turn(() => Input.touches = new[] { new Touch { position = new Vector2(1800, 500) } }), 1);
        Assert.Equal(0, Turn(() => Input.touches = new[] { new Touch { position = new Vector2(960, 500) } }), 1);
    }

    [Fact]
    public void BitWrapsFromTheTopEdgeToTheBottomAndHidesItsTrail()
    {
        StartGame();
        var trail = Bit.GetComponent<TrailRenderer>();
        // Flying on from where StartGame leaves it, Bit nears the top within 0.98 s with its trail
        // off; 0.05 s later it has wrapped to y between -5.2 and -4.5, and after 0.2 s more the
        // trail is back.
        Engine.Run(0.98f);
        Assert.False(trail.enabled);
        Engine.Run(0.05f);
        Assert.InRange(Bit.transform.position.y, -5.2f, -4.5f);
        Engine.Run(0.2f);
        Assert.True(trail.enabled);
    }

    [Fact]
    public void EnemyHittingAnotherEnemyExplodesAndOthersLeaveAfterFourAndAHalfSeconds()
    {
        // No StartGame: enemies act on the title screen too. The first two are 0.2 apart and
        // overlap, so one frame destroys both, while the loner at (-5, -3) touches neither.
        var first = UnityEngine.Object.Instantiate(EnemyPrefab, new Vector3(5, 3, 0), Quaternion.identity);
        var second = UnityEngine.Object.Instantiate(EnemyPrefab, new Vector3(5, 3.2f, 0), Quaternion.identity);
        var loner = UnityEngine.Object.Instantiate(EnemyPrefab, new Vector3(-5, -3, 0), Quaternion.identity);
        Engine.Frame();

        Assert.True(first == null && second == null);
        Assert.Equal("Explosion", SoundManager.instance.efxSource.clip.name);
        Assert.Equal(2, Engine.Objects.Count(g => g.name == "Enemy Particles(Clone)"));
        Assert.NotEqual(new Vector3(0, 0, -10), Camera.transform.position);
        // The loner still exists after 4.4 s and is gone by 4.6 s, bracketing a lifetime of 4.5 s.
        Engine.Run(4.4f);
        Assert.True(loner != null);
        Engine.Run(0.2f);
        Assert.True(loner == null);
    }

    [Fact]
    public void LongWallEndsTheGameEvenWithAShieldAndPausesPowerUps()
    {
        StartGame();
        Manager.isShielded = true;
        var spawner = UnityEngine.Object.FindObjectOfType<SecondEnemySpawner>();
        spawner.SpawnLong();
        Assert.Contains(Engine.Objects, g => g.name == "Long Enemy(Clone)" && Math.Abs(g.transform.position.x) == 10);
        Engine.Run(14);
        Assert.DoesNotContain(Engine.Objects, g => g.GetComponent<PowerupManager>() != null);

        // A second long enemy is placed straight on Bit while isShielded is still true; the game
        // must end anyway and drop the shield.
        PlaceOnBit(spawner.longEnemy);
        Engine.Frame();
        Assert.True(Manager.gameEnded);
        Assert.False(Manager.isShielded);
        Assert.Equal("CRUSHED", TextOf("Near Miss"));
    }

    [Fact]
    public void EnemyTouchingBitEndsTheGame()
    {
        StartGame();
        PlaceOnBit(EnemyPrefab);
        // Output is captured over the whole 1.5 s so the ad check covers the end of the game; the
        // stub Advertisement only logs a line, so its absence means Show was not called.
        string log = Logged(() => Engine.Run(1.5f));

        Assert.Equal("CRUSHED", TextOf("Near Miss"));
        Assert.True(Bit.isDead);
        Assert.False(Bit.GetComponent<SpriteRenderer>().enabled);
        Assert.Contains(Engine.Objects, g => g.name == "Bit Particles(Clone)");
        Assert.False(Find("Pause").GetComponent<Button>().interactable);
        Assert.True(Find("Restart").GetComponent<Button>().enabled);
        Assert.Equal(1, Alpha("Restart"));
        Assert.Equal(0, SoundManager.instance.musicSource.pitch);
        Assert.DoesNotContain("ad was shown", log);
        // The enemy count taken after the end must not grow over the next 2 s, showing spawning
        // has stopped.
        int enemies = Engine.Objects.Count(g => g.name == "Enemy(Clone)");
        Engine.Run(2);
        Assert.True(Engine.Objects.Count(g => g.name == "Enemy(Clone)") <= enemies);
    }

    [Fact]
    public void ShieldTurnsACrashIntoAPoint()
    {
        StartGame();
        Manager.isShielded = true;
        PlaceOnBit(EnemyPrefab);
        Engine.Frame();

        Assert.Equal("ENEMY CRUSHED", TextOf("Near Miss"));
        Assert.Equal("1", TextOf("Score"));
        Assert.False(Manager.isShielded);
        Assert.False(Bit.isDead);
    }

    [Fact]
    public void LeavingAnEnemysZoneAliveShowsNearMiss()
    {
        StartGame();
        // Placed one unit to Bit's right, the enemy does not end the game, and within 0.5 s Bit
        // has left its zone.
        PlaceOnBit(EnemyPrefab, 1);
        Engine.Run(0.5f);

        Assert.Equal("NEAR MISS", TextOf("Near Miss"));
        Assert.Equal("Near Miss", SoundManager.instance.efxSource.clip.name);
        Assert.Equal(1, Alpha("Near Miss"));
        Engine.Run(1);
        Assert.Equal(0, Alpha("Near Miss"));
        Assert.False(Bit.isDead);
    }

    [Fact]
    public void PickingThePointScoresAndSavesTheBest()
    {
        // No StartGame: the point is picked on the title screen by moving it onto Bit for one
        // frame.
        var point = Find("Point");
        point.transform.position = Bit.transform.position;
        Engine.Frame();

        Assert.Equal("1", TextOf("Score"));
        Assert.Equal("Best: 1", TextOf("Best"));
        Assert.Equal("New Best: 1", TextOf("New Best"));
        Assert.Equal(1, ZPlayerPrefs.GetFloat("HighScore"));
        Assert.Equal("Pick", SoundManager.instance.efxSource.clip.name);
        Assert.Contains(Engine.Objects, g => g.name == "Pick Particles(Clone)");
        Assert.NotEqual(Bit.transform.position, point.transform.position);
        Engine.Run(0.6f);
        // 0.6 s after the pick the point's single tween is running again.
        Assert.True(point.GetComponents<DOTweenAnimation>().Single().isPlaying);
    }

    [Fact]
    public void PowerUpsFallAndGiveTheirPowers()
    {
        var powerUps = UnityEngine.Object.FindObjectOfType<PowerupSpawner>().powerUps;
        // The spawned power-up sits at y 6, to one decimal, a second after Spawn, and is gone by
        // 20.1 s.
        UnityEngine.Object.FindObjectOfType<PowerupSpawner>().Spawn();
        var spawned = Engine.Objects.Single(g => g.GetComponent<PowerupManager>() != null);
        Engine.Run(1);
        Assert.Equal(6, spawned.transform.position.y, 1);
        Engine.Run(19.1f);
        Assert.True(spawned == null);

        // Indices used below: 0 multiplier, 1 shield, 2 slow motion; this copy starts 5 units
        // right of Bit and is moved onto it only after 12 s.
        var multiplier = PlaceOnBit(powerUps[0], 5);
        Engine.Run(12);
        multiplier.transform.position = Bit.transform.position;
        Engine.Frame();
        Assert.True(Manager.multiplier);
        Assert.NotNull(Find("Multiplier UI"));
        Manager.AddPoint();
        Assert.Equal("2", TextOf("Score"));
        Engine.Run(10.1f);
        Assert.False(Manager.multiplier);

        PlaceOnBit(powerUps[2]);
        Engine.Run(0.1f);
        Assert.Equal(0.5f, Time.timeScale);
        Assert.NotNull(Find("Slow Motion UI"));
        Engine.Run(10);
        Assert.Equal(1, Time.timeScale);

        PlaceOnBit(powerUps[1]);
        Engine.Frame();
        Assert.True(Manager.isShielded);
        Assert.NotNull(Find("Shield UI"));
    }

    [Fact]
    public void PauseButtonStopsAndResumesTime()
    {
        StartGame();
        Click("Pause");
        Assert.Equal(0, Time.timeScale);
        Assert.False(SoundManager.instance.musicSource.isPlaying);
        Assert.NotNull(Find("Paused"));
        var position = Bit.transform.position;
        Engine.Run(1);
        Assert.Equal(position, Bit.transform.position);

        Click("Pause");
        Assert.Equal(1, Time.timeScale);
        Assert.True(SoundManager.instance.musicSource.isPlaying);
        Assert.Null(Find("Paused"));
    }

    [Fact]
    public void RestartReloadsTheSceneKeepingTheBest()
    {
        StartGame();
        Manager.AddPoint();
        PlaceOnBit(EnemyPrefab);
        // The point added before the crash makes the saved best 1, which the reload keeps while
        // the score restarts at 0 and the music pitch returns to 1.
        Engine.Run(1);
        Click("Restart");

        Assert.NotNull(Find("Start Canvas"));
        Assert.True(Bit.isDead);
        Assert.Equal("0", TextOf("Score"));
        Assert.Equal("Best: 1", TextOf("Best"));
        Assert.Equal(1, SoundManager.instance.musicSource.pitch);
    }

    [Fact]
    public void EscapeQuits()
    {
        Input.held.Add(KeyCode.Escape);
        Engine.Frame();
        Assert.True(Application.quitting);
    }

    [Fact]
    public void SoundButtonMutesAndUnmutes()
    {
        var music = SoundManager.instance.musicSource;
        Click("Sound");
        Engine.Frame();
        Assert.Equal("SOUND: OFF", TextOf("Sound"));
        Assert.True(music.mute && SoundManager.instance.efxSource.mute);
        // The sound setting goes to plain PlayerPrefs as the string off, unlike Quality and
        // Invert, which go through ZPlayerPrefs.
        Assert.Equal("off", PlayerPrefs.GetString("sound"));

        Click("Sound");
        Engine.Frame();
        Assert.Equal("SOUND: ON", TextOf("Sound"));
        Assert.False(music.mute);

        // Marking the music stopped and running past the clip's length shows the game starts music
        // again by itself.
        music.isPlaying = false;
        Engine.Run(music.clip.length + 0.1f);
        Assert.True(music.isPlaying);
    }

    [Fact]
    public void QualityButtonTogglesTheEffects()
    {
        var profile = Manager.GetComponent<ColorInverter>().PPProfile;
        var filter = Camera.GetComponent<CameraFilterPack_Color_Chromatic_Aberration>();
        // Prefs start empty, so Quality reads 0 and the first click turns the effects on; the
        // second turns off filter, vignette and bloom and saves 0.
        Click("Quality");
        Assert.Equal("EFFECTS: ON", TextOf("Quality"));
        Assert.True(filter.enabled);
        Assert.True(profile.vignette.enabled);
        Assert.Equal(1, ZPlayerPrefs.GetInt("Quality"));

        Click("Quality");
        Assert.Equal("EFFECTS: OFF", TextOf("Quality"));
        Assert.False(filter.enabled);
        Assert.False(profile.vignette.enabled || profile.bloom.enabled);
        Assert.Equal(0, ZPlayerPrefs.GetInt("Quality"));
    }

    [Fact]
    public void InvertWithoutThePurchaseOpensThePremiumPanel()
    {
        // Without the NoAds purchase the click opens the premium panel within 0.5 s and leaves
        // colours and the saved setting unchanged.
        Click("Invert");
        Engine.Run(0.5f);
        Assert.Equal(1, Alpha("Premium Panel"));
        Assert.Equal(Color.white, Camera.backgroundColor);
        Assert.Equal(0, ZPlayerPrefs.GetInt("Invert"));
    }

    [Fact]
    public void PremiumPanelOpensClosesAndChangesItsPicture()
    {
        Click("NoAds");
        Engine.Run(0.5f);
        Assert.Equal(1, Alpha("Premium Panel"));
        Assert.Equal(1, Alpha("Buy"));

        var picture = Find("Premium Panel").GetComponent<Image>();
        // Select is deferred, so the eight 2 s runs happen only when Count enumerates seen, once;
        // enumerating it again would run 16 more seconds and could give another count.
        var seen = Enumerable.Range(0, 8).Select(_ => { Engine.Run(2); return picture.sprite.name; }).Distinct();
        Assert.True(seen.Count() > 1);

        Click("Close");
        Engine.Run(0.5f);
        Assert.Equal(0, Alpha("Premium Panel"));
    }

    [Fact]
    public void BuyingNoAdsUnlocksInvertAndRemovesAdsFromTheNextLoad()
    {
        // While storePays is false the stub store declines and the game logs the reason; Restore
        // is refused with a logged message on the stub's default LinuxPlayer platform.
        string refused = Logged(() => Click("Buy"));
        Assert.Contains("PaymentDeclined", refused);
        Assert.Equal(0, Manager.removeAds);
        Assert.Contains("Not supported on this platform", Logged(() => Click("Restore")));

        UnityPurchasing.storePays = true;
        // With storePays set, ProcessPurchase runs inside the click, so removeAds, the saved NoAds
        // and the unlocked Invert can be checked right after it.
        Click("Buy");
        Assert.Equal(1, Manager.removeAds);
        Assert.Equal(1, ZPlayerPrefs.GetFloat("NoAds"));
        Click("Invert");
        Assert.Equal("INVERT COLORS: ON", TextOf("Invert"));
        Assert.Equal(Color.black, Camera.backgroundColor);
        Assert.Equal(1, ZPlayerPrefs.GetInt("Invert"));

        // After a reload the saved purchase hides the NoAds button and the premium panel, and a
        // game ended with 4 points logs no ad.
        Reload();
        Assert.Null(Find("NoAds"));
        Assert.Null(Find("Premium Panel"));
        StartGame();
        for (int i = 0; i < 4; i++) Manager.AddPoint();
        PlaceOnBit(EnemyPrefab);
        Assert.DoesNotContain("ad was shown", Logged(Engine.Frame));
        Assert.True(Manager.gameEnded);
    }

    [Fact]
    public void SettingsButtonMovesTheSettingsInAndOut()
    {
        Click("Settings");
        Engine.Run(0.6f);
        Assert.Equal(1, Alpha("Settings Panel"));
        Click("Settings");
        Engine.Run(0.6f);
        Assert.Equal(0, Alpha("Settings Panel"));
    }

    [Fact]
    public void CameraShakesThenSnapsBack()
    {
        // 0.35 s is run, just past the 0.3 passed in, after which the camera must be exactly back
        // at (0, 0, -10).
        UnityEngine.Object.FindObjectOfType<CameraController>().ShakeCamera(0.1f, 0.3f);
        Engine.Frame();
        Assert.NotEqual(new Vector3(0, 0, -10), Camera.transform.position);
        Engine.Run(0.35f);
        Assert.Equal(new Vector3(0, 0, -10), Camera.transform.position);
    }

    [Fact]
    public void MaterialFactoryCachesNamesAndDisposesMaterials()
    {
        // Loading the shader first lets Get find it; a name never loaded, as in the Throws check,
        // gives ArgumentException.
        Shader.Load("Hidden/Post FX/Bloom");
        var factory = new MaterialFactory();
        var material = factory.Get("Hidden/Post FX/Bloom");

        Assert.Equal("PostFX - Bloom", material.name);
        // A second Get of the same name returns the cached instance; Dispose destroys it, so it
        // compares equal to null, and the next Get builds a new one.
        Assert.Same(material, factory.Get("Hidden/Post FX/Bloom"));
        Assert.Throws<ArgumentException>(() => factory.Get("Hidden/Missing"));
        factory.Dispose();
        Assert.True(material == null);
        Assert.NotSame(material, factory.Get("Hidden/Post FX/Bloom"));
    }
}
