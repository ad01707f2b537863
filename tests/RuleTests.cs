/*
 * Runs xUnit checks against the game through the GameTest base: most tests call StartGame, place
 * prefabs on Bit, then step the engine with Engine.Frame or Engine.Run before asserting.
 * Assertions read scene objects, Manager flags, UI text and logged messages, so each check sees
 * the state only after the engine has stepped.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules and branches that the jobs rest on.</summary>
public class RuleTests : GameTest
{
    [Fact]
    public void RunningGameArmsSpawnersPowerUpsAndDifficulty()
    {
        StartGame();
        // With Bit's collider off, spawned enemies cannot end the run during the timed checks
        // below.
        Bit.GetComponent<BoxCollider2D>().enabled = false;
        var top = Object.FindObjectOfType<EnemiesSpawner>();
        // Run times add up, so spawnTime is checked at 15.5, 36.5 and 61.5 seconds: 1.2, then 0.9,
        // then 0.6.
        Engine.Run(10.5f);
        Assert.Contains(Engine.Objects, g => g.GetComponent<PowerupManager>() != null);
        Engine.Run(5);
        Assert.Equal(1.2f, top.spawnTime);
        Engine.Run(9);
        Assert.Contains(Engine.Objects, g => g.name == "Long Enemy(Clone)");
        Assert.Contains(Engine.Objects, g => g.name == "Spinning Enemy(Clone)");
        Engine.Run(12);
        Assert.Equal(0.9f, top.spawnTime);
        Engine.Run(25);
        Assert.Equal(0.6f, top.spawnTime);
    }

    [Fact]
    public void AdShowsAfterACrashWithFourPointsWhenUnpaid()
    {
        StartGame();
        // Four points are added before the crash, and the ad message is read from the frame after
        // the enemy is placed.
        for (int i = 0; i < 4; i++) Manager.AddPoint();
        PlaceOnBit(EnemyPrefab);
        Assert.Contains("ad was shown", Logged(Engine.Frame));
    }

    [Fact]
    public void SpinningEnemyEndsTheGameEvenWithAShield()
    {
        StartGame();
        // The shield is already on, so ending the game shows the spinning enemy ignores it.
        Manager.isShielded = true;
        PlaceOnBit(Object.FindObjectOfType<SecondEnemySpawner>().spinningEnemy);
        Engine.Frame();
        Assert.True(Manager.gameEnded && Bit.isDead);
    }

    [Fact]
    public void ShieldPowerUpWhileShieldedGivesAPointAndASecondOfAKindGoes()
    {
        var shield = Object.FindObjectOfType<PowerupSpawner>().powerUps[1];
        Manager.isShielded = true;
        var first = PlaceOnBit(shield);
        var second = Object.Instantiate(shield, new Vector3(5, 3, 0), Quaternion.identity);
        // Only the first shield may exist; the second Instantiate is expected to yield null.
        Assert.True(first != null && second == null);

        Engine.Frame();
        Assert.True(Manager.isShielded);
        Assert.Equal("1", TextOf("Score"));
    }

    [Fact]
    public void NearMissDoesNotCountOnceBitIsDead()
    {
        // No StartGame call here; the Near Miss text must still be empty after half a second.
        Find("Bit").transform.position = new Vector3(0, 1, 0);
        PlaceOnBit(EnemyPrefab, 1);
        Engine.Run(0.5f);
        Assert.Equal("", TextOf("Near Miss"));
    }

    [Fact]
    public void BothColourSchemesSwapEverything()
    {
        Manager.highQuality = true;
        var inverter = Manager.GetComponent<ColorInverter>();
        // Invert 1 pairs white foreground with a black background, and invert 0 the reverse.
        // Vignette and chromatic aberration are on only for 0, and bloom only for 1.
        foreach (var (invert, colour) in new[] { (1, Color.white), (0, Color.black) })
        {
            Manager.invertColors = invert;
            inverter.StartInvert();
            Assert.Equal(invert == 1 ? Color.black : Color.white, Camera.backgroundColor);
            Assert.Equal(colour, Bit.GetComponent<SpriteRenderer>().color);
            Assert.Equal(colour, Bit.GetComponent<TrailRenderer>().startColor);
            Assert.Equal(colour, inverter.enemy.color);
            Assert.Equal(colour, inverter.enemyParticles.main.startColor);
            Assert.Equal(colour, inverter.enemy.GetComponent<ParticleSystem>().colorOverLifetime.color.colorKeys[0].color);
            Assert.Equal(colour, Find("Title").GetComponent<Shadow>().effectColor);
            Assert.Equal(colour, inverter.panelImage.color);
            Assert.Equal(invert == 0, inverter.PPProfile.vignette.enabled);
            Assert.Equal(invert == 1, inverter.PPProfile.bloom.enabled);
            Assert.Equal(invert == 0, Camera.GetComponent<CameraFilterPack_Color_Chromatic_Aberration>().enabled);
        }
    }

    [Fact]
    public void ObjectsWrapOnEveryEdge()
    {
        var bit = Find("Bit").transform;
        // Each pair crosses one edge: x 9.1 lands at -9.04, and y 5.2 lands at -5.15, checked
        // within 0.01.
        foreach (var (from, to) in new[] { ((9.1f, 1f), (-9.04f, 1f)), ((-9.1f, 1f), (9.04f, 1f)), ((1f, 5.2f), (1f, -5.15f)), ((1f, -5.2f), (1f, 5.15f)) })
        {
            bit.position = new Vector3(from.Item1, from.Item2, 0);
            Engine.Frame();
            Assert.Equal(to.Item1, bit.position.x, 0.01f);
            Assert.Equal(to.Item2, bit.position.y, 0.01f);
        }
    }
}
