/*
 * Runs one round of the game in the scene. Awake reads stored settings, and Start sets the camera
 * filters and the best-score labels. StartGame runs PlayGame, which starts the enemy, power-up and
 * difficulty timers. EndGame stops them all when the player is hit without a shield. Other scripts
 * set the public flags (multiplier, slowmotion, isShielded, isPaused), and Update turns them into
 * time scale, UI visibility and music state each frame. The score lives only in this instance; the
 * best score is kept through ZPlayerPrefs under "HighScore", and RestartGame reloads the scene to
 * reset everything else.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;
using DG.Tweening;
using UnityEngine.Advertisements;

public class Manager : MonoBehaviour
{
    public GameObject inGameCanvas;
    public GameObject startCanvas;
    public GameObject endCanvas;
    public GameObject pauseButton;
    public GameObject restartButton;
    public GameObject shieldUI;
    public GameObject slowmoUI;
    public GameObject multiplierUI;
    public GameObject nearMissText;
    public GameObject pauseText;
    public GameObject premiumPanel;
    public GameObject adsButton;
    public Button invertButton;
    public Button settingsButton;
    public Text scoreText;
    public Text highscoreText;
    public Text shighscoreText;
    public Text qualityText;

    /// <summary>
    /// Points for the current round. Only AddPoint raises it, and EndGame reads it to decide
    /// whether an ad may show.
    /// </summary>
    private float score;
    private float highscore;

    /// <summary>
    /// Flipped by PauseGame. While it is true, Update sets the time scale to 0, pauses the music
    /// and shows the pause text.
    /// </summary>
    [HideInInspector]
    public bool isPaused;
    /// <summary>
    /// Set for ten seconds by a multiplier pickup in PowerupManager. While it is true, each
    /// AddPoint call adds 2 instead of 1.
    /// </summary>
    [HideInInspector]
    public bool multiplier;
    /// <summary>
    /// Set for ten real-time seconds by a slow-motion pickup. Update halves the time scale while it
    /// is true and the game is not paused.
    /// </summary>
    [HideInInspector]
    public bool slowmotion;
    /// <summary>
    /// A one-hit shield. EndGame uses it up instead of ending the round. SpinningEnemy clears it
    /// before calling EndGame, so that enemy ends the round even through a shield.
    /// </summary>
    [HideInInspector]
    public bool isShielded;
    [HideInInspector]
    public bool gameEnded;
    [HideInInspector]
    public bool inSettings;
    /// <summary>
    /// Holds the value stored under "NoAds". 1 means the purchase was made, which unlocks
    /// InvertColors. Purchaser sets it to 1 directly when a purchase completes.
    /// </summary>
    [HideInInspector]
    public float removeAds;
    [HideInInspector]
    public float specialEnemies;
    [HideInInspector]
    public bool highQuality = true;
    /// <summary>
    /// Either 0 or 1. InvertColors toggles it and stores it under "Invert", and ColorInverter
    /// applies it.
    /// </summary>
    [HideInInspector]
    public int invertColors;

    public AudioClip UIClick;
    public AudioClip nearMiss;


    /// <summary>
    /// Runs before Start, so highQuality is settled before Start configures the camera filters. Any
    /// stored "Quality" value other than 1 turns effects off, overriding the field's initial true.
    /// </summary>
    void Awake()
    {
        Application.targetFrameRate = 60;

        ZPlayerPrefs.Initialize("YOUR_PREFS_PASSWORD", "YOUR_PREFS_SALT");

        invertColors = ZPlayerPrefs.GetInt("Invert");

    if (ZPlayerPrefs.GetInt("Quality") == 1)
        {
            highQuality = true;
        }
        else
        {
            highQuality = false;
        }
    }


    // Use this for initialization
    void Start()
    {
        // Restores the music pitch, because the end-of-round fade in Update lowers it toward 0.
        gameEnded = false;
        SoundManager.instance.musicSource.pitch = 1f;

        // In high quality the two filters get their menu strength. Otherwise both filter
        // components are disabled.
        if (highQuality)
        {
            FindObjectOfType<Camera>().GetComponent<CameraFilterPack_TV_CompressionFX>().Parasite = 0.3f;
            FindObjectOfType<Camera>().GetComponent<CameraFilterPack_Color_Chromatic_Aberration>().Offset = 0.001f;
        }
        else
        {
            FindObjectOfType<Camera>().GetComponent<CameraFilterPack_TV_CompressionFX>().enabled = false;
            FindObjectOfType<Camera>().GetComponent<CameraFilterPack_Color_Chromatic_Aberration>().enabled = false;
        }

        StopAllCoroutines();
        isPaused = false;

        // A stored "NoAds" of 1 hides the ad button and the premium panel, and enables the invert
        // button.
        if (ZPlayerPrefs.GetFloat("NoAds") == 1)
        {
            adsButton.SetActive(false);
            invertButton.interactable = true;
            premiumPanel.SetActive(false);
        }

        removeAds = ZPlayerPrefs.GetFloat("NoAds");

        FindObjectOfType<ColorInverter>().StartInvert();

        // When there is no positive best score, both labels stay blank, so a first run shows no
        // "Best:" line.
        if (ZPlayerPrefs.GetFloat("HighScore") <= 0)
        {
            highscoreText.text = string.Empty;
            shighscoreText.text = string.Empty;
        }
        else
        {
            highscoreText.text = "Best: " + ZPlayerPrefs.GetFloat("HighScore").ToString();
            shighscoreText.text = "Best: " + ZPlayerPrefs.GetFloat("HighScore").ToString();
        }

    }

    /// <summary>
    /// Adds 1 point, or 2 while multiplier is set, and updates the label. When the score passes the
    /// stored best, it stores the new best and switches the end-screen label to "New Best:".
    /// Example: stored best 5 and score 4 with the multiplier gives 6, so 6 becomes the new best.
    /// Points pickups call it, as do PowerupManager when a shield is picked up while already
    /// shielded, and EndGame when a shield absorbs a hit.
    /// </summary>
    public void AddPoint()
    {
        pauseButton.GetComponent<DOTweenAnimation>().DORestartById("ScorePunch");

        if (multiplier == false)
        {
            score = score + 1;
            scoreText.text = score.ToString();
            if (score > ZPlayerPrefs.GetFloat("HighScore"))
            {
                ZPlayerPrefs.SetFloat("HighScore", score);
                highscoreText.text = "Best: " + score.ToString();
                shighscoreText.text = "New Best: " + score.ToString();
            }
        }
        else if (multiplier == true)
        {
            score = score + 1;
            score = score + 1;
            scoreText.text = score.ToString();
            if (score > ZPlayerPrefs.GetFloat("HighScore"))
            {
                ZPlayerPrefs.SetFloat("HighScore", score);
                highscoreText.text = "Best: " + score.ToString();
                shighscoreText.text = "New Best: " + score.ToString();
            }
        }
    }

    /// <summary>
    /// The pause check runs before the slow-motion checks, and those only act when not paused, so
    /// pause always wins. Example: paused with slowmotion set gives a time scale of 0, not 0.5.
    /// </summary>
    void Update()
    {
        if (isPaused)
        {
            pauseText.SetActive(true);
            SoundManager.instance.musicSource.Pause();

        }
        else
        {
            pauseText.SetActive(false);
            SoundManager.instance.musicSource.UnPause();

        }

        // Both halves reduce to isPaused alone.
        if (isPaused && slowmotion || isPaused && !slowmotion)
        {
            Time.timeScale = 0;
        }

        if (slowmotion == true && isPaused == false)
        {
            slowmoUI.SetActive(true);
            Time.timeScale = 0.5f;
        }

        if (slowmotion == false && isPaused == false)
        {
            slowmoUI.SetActive(false);
            Time.timeScale = 1f;
        }

        if (isShielded == true)
        {
            shieldUI.SetActive(true);
        }

        else
        {
            shieldUI.SetActive(false);
        }

        if (multiplier == true)
        {
            multiplierUI.SetActive(true);
        }

        else
        {
            multiplierUI.SetActive(false);
        }

        // On Android the back button arrives as Escape, so it quits the app too.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }

        // After the round ends, the pitch drops by 0.02 per frame and reaches 0 in about 50 frames
        // (under a second at the 60 fps target). The else branch clamps any float overshoot below
        // 0 back to 0.
        if(gameEnded == true && SoundManager.instance.musicSource.pitch > 0)
        {
            SoundManager.instance.musicSource.pitch = SoundManager.instance.musicSource.pitch - 0.02f;
        }
        else if(gameEnded == true && SoundManager.instance.musicSource.pitch <= 0)
        {
            SoundManager.instance.musicSource.pitch = 0;
        }

        // Writes "Quality" every frame, so the stored value follows highQuality after
        // ChangeQuality. Awake reads it back on the next load.
        if (highQuality == true)
        {
            ZPlayerPrefs.SetInt("Quality", 1);
            qualityText.text = "EFFECTS: ON";
        }
        else
        {
            ZPlayerPrefs.SetInt("Quality", 0);
            qualityText.text = "EFFECTS: OFF";
        }
    }

    /// <summary>
    /// Called by the start button. PlayGame is started by name so it can also be stopped by name.
    /// </summary>
    public void StartGame()
    {
        SoundManager.instance.PlaySingle(UIClick);
        StartCoroutine("PlayGame");
    }

    /// <summary>
    /// Waits one second for the "StartFade" tween before starting anything. Power-ups first appear
    /// after 10 seconds, then every 15. DifficultyUpdater later shortens the enemy spawn intervals.
    /// </summary>
    private IEnumerator PlayGame()
    {
        pauseButton.GetComponent<Button>().enabled = true;

        FindObjectOfType<DOTweenAnimation>().DOPlayAllById("StartFade");
        yield return new WaitForSeconds(1f);

        if (highQuality == true)
        {
            FindObjectOfType<Camera>().GetComponent<CameraFilterPack_TV_CompressionFX>().Parasite = 0.3f;
            FindObjectOfType<Camera>().GetComponent<CameraFilterPack_Color_Chromatic_Aberration>().Offset = 0.002f;
        }

        FindObjectOfType<SecondEnemySpawner>().InvokeSpawn();
        
        // SpawnPowerUp is invoked by its string name, and SecondEnemySpawner cancels and
        // reschedules this same repeating call.
        InvokeRepeating("SpawnPowerUp", 10, 15);
        StartCoroutine("DifficultyUpdater");

        foreach (EnemiesSpawner spawner in FindObjectsOfType<EnemiesSpawner>())
        {
            spawner.StartSpawn();
        }

        FindObjectOfType<BitController>().isDead = false;

        startCanvas.SetActive(false);
        FindObjectOfType<DOTweenAnimation>().DOPlayAllById("FadeAway");

        StopCoroutine("PlayGame");
    }

    /// <summary>
    /// Reloading the active scene resets every field of this component. Only the stored values
    /// ("HighScore", "NoAds", "Invert", "Quality") carry over.
    /// </summary>
    public void RestartGame()
    {
        SoundManager.instance.PlaySingle(UIClick);
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    /// <summary>
    /// Only flips the flag; Update applies the pause on the next frame.
    /// </summary>
    public void PauseGame()
    {
        isPaused = !isPaused;
    }

    /// <summary>
    /// Without a shield, the round ends: it stops the second spawner, power-ups, the difficulty and
    /// near-miss coroutines, and every EnemiesSpawner, may show an ad, and destroys the player.
    /// With a shield, the hit uses up the shield and scores a point instead.
    /// </summary>
    public void EndGame()
    {
        if (isShielded == false)
        {
            gameEnded = true;
            FindObjectOfType<SecondEnemySpawner>().CancelInvoke();

            if (highQuality == true)
            {
                FindObjectOfType<Camera>().GetComponent<CameraFilterPack_TV_CompressionFX>().Parasite = 0.4f;
                FindObjectOfType<Camera>().GetComponent<CameraFilterPack_Color_Chromatic_Aberration>().Offset = 0.001f;
            }

            CancelInvoke("SpawnPowerUp");
            nearMissText.GetComponent<Text>().text = "CRUSHED";
            pauseButton.GetComponent<Button>().interactable = false;

            // An ad shows only when one is ready, "NoAds" is stored as 0 and the score is at least
            // 4. Example: a score of 3 shows no ad.
            if (Advertisement.IsReady() && ZPlayerPrefs.GetFloat("NoAds")  == 0 && score >= 4)
            {
                Advertisement.Show();
            }

            StopCoroutine("DifficultyUpdater");
            StopCoroutine("NearMiss");

            FindObjectOfType<CameraController>().ShakeCamera(0.1f, 0.3f);
            FindObjectOfType<BitController>().GetComponent<SpriteRenderer>().enabled = false;

            foreach (EnemiesSpawner spawner in FindObjectsOfType<EnemiesSpawner>())
            {
                spawner.CancelInvoke();
            }

            FindObjectOfType<BitController>().isDead = true;
            FindObjectOfType<BitController>().DestroyPlayer();

            FindObjectOfType<DOTweenAnimation>().DOPlayAllById("StartFadeEnd");
            restartButton.GetComponent<Button>().enabled = true;

        }
        // This is a separate if rather than an else, but the branch above never sets isShielded,
        // so only one branch runs per call.
        if (isShielded == true)
        {
            AddPoint();
            SoundManager.instance.PlaySingle(nearMiss);

            nearMissText.GetComponent<Text>().text = "ENEMY CRUSHED";
            StartCoroutine("NearMiss");

            FindObjectOfType<CameraController>().ShakeCamera(0.1f, 0.3f);
            
            isShielded = false;
        }
    }

    /// <summary>
    /// Applies three steps, at 15, 35 and 60 seconds after the round starts (15, then 15+20, then
    /// 15+20+25). They set spawnTime to 1.2, 0.9 and 0.6 on every EnemiesSpawner. Each step cancels
    /// the spawner's pending "Spawn" invoke before calling StartSpawn with the new spawnTime.
    /// </summary>
    IEnumerator DifficultyUpdater()
    {
        yield return new WaitForSeconds(15);
        foreach (EnemiesSpawner spawner in FindObjectsOfType<EnemiesSpawner>())
        {
            spawner.CancelInvoke("Spawn");
            spawner.spawnTime = 1.2f;
            spawner.StartSpawn();
        }
        yield return new WaitForSeconds(20);
        foreach (EnemiesSpawner spawner in FindObjectsOfType<EnemiesSpawner>())
        {
            spawner.CancelInvoke("Spawn");
            spawner.spawnTime = 0.9f;
            spawner.StartSpawn();
        }
        yield return new WaitForSeconds(25);
        foreach (EnemiesSpawner spawner in FindObjectsOfType<EnemiesSpawner>())
        {
            spawner.CancelInvoke("Spawn");
            spawner.spawnTime = 0.6f;
            spawner.StartSpawn();
        }
        StopCoroutine("DifficultyUpdater");
    }

    /// <summary>
    /// Called by string name through InvokeRepeating here and in SecondEnemySpawner, so renaming it
    /// breaks both.
    /// </summary>
    public void SpawnPowerUp()
    {
        FindObjectOfType<PowerupSpawner>().Spawn();
    }

    public void Mute()
    {
        SoundManager.instance.PlaySingle(UIClick);
        SoundManager.instance.Mute();
    }

    /// <summary>
    /// Shares nearMissText with EndGame, which writes "CRUSHED" or "ENEMY CRUSHED" into the same
    /// text.
    /// </summary>
    public void CallNearMiss()
    {
        SoundManager.instance.PlaySingle(nearMiss);

        nearMissText.GetComponent<Text>().text = "NEAR MISS";
        StartCoroutine("NearMiss");
    }

    /// <summary>
    /// Shows the text for 0.8 seconds of scaled time, then plays the out tween. It is started by
    /// name so EndGame can stop it.
    /// </summary>
    public IEnumerator NearMiss()
    {
        nearMissText.GetComponent<DOTweenAnimation>().DORestartById("NearMissIn");

        yield return new WaitForSeconds(0.8f);

        nearMissText.GetComponent<DOTweenAnimation>().DORestartById("NearMissOut");
        StopCoroutine("NearMiss");
    }

    /// <summary>
    /// Only when removeAds is 1 does this toggle invertColors between 0 and 1, store it under
    /// "Invert" and reapply it through ColorInverter. Otherwise it opens the premium panel.
    /// </summary>
    public void InvertColors()
    {
        if(removeAds == 1)
        {
            if(invertColors == 0)
            {
                SoundManager.instance.PlaySingle(UIClick);
                invertColors = 1;
                ZPlayerPrefs.SetInt("Invert", 1);
            }
            else if (invertColors == 1)
            {
                SoundManager.instance.PlaySingle(UIClick);
                invertColors = 0;
                ZPlayerPrefs.SetInt("Invert", 0);
            }

            FindObjectOfType<ColorInverter>().StartInvert();
        }
        else
        {
            OpenPremium();
        }
    }

    public void OpenPremium()
    {
        SoundManager.instance.PlaySingle(UIClick);
        premiumPanel.GetComponent<DOTweenAnimation>().DORestartById("PremiumIn");
    }

    public void ClosePremium()
    {
        SoundManager.instance.PlaySingle(UIClick);
        premiumPanel.GetComponent<DOTweenAnimation>().DORestartById("PremiumOut");
    }

    /// <summary>
    /// Flips highQuality. Update then stores the new value under "Quality". ColorInverter is
    /// reapplied in both branches after the filters change.
    /// </summary>
    public void ChangeQuality()
    {
        highQuality = !highQuality;

        if (highQuality == true)
        {
            FindObjectOfType<Camera>().GetComponent<CameraFilterPack_TV_CompressionFX>().enabled = true;
            FindObjectOfType<Camera>().GetComponent<CameraFilterPack_Color_Chromatic_Aberration>().enabled = true;

            FindObjectOfType<Camera>().GetComponent<CameraFilterPack_TV_CompressionFX>().Parasite = 0.3f;
            FindObjectOfType<Camera>().GetComponent<CameraFilterPack_Color_Chromatic_Aberration>().Offset = 0.001f;
            FindObjectOfType<ColorInverter>().StartInvert();
        }
        else
        {
            FindObjectOfType<Camera>().GetComponent<CameraFilterPack_TV_CompressionFX>().enabled = false;
            FindObjectOfType<Camera>().GetComponent<CameraFilterPack_Color_Chromatic_Aberration>().enabled = false;

            FindObjectOfType<ColorInverter>().StartInvert();
        }
    }

    /// <summary>
    /// The flag decides which direction's tween replays. DORestartAllById restarts every tween that
    /// carries that ID.
    /// </summary>
    public void Settings()
    {
        inSettings = !inSettings;

        if (inSettings == true)
        {
            FindObjectOfType<DOTweenAnimation>().DORestartAllById("SettingsIn");
        }
        else if (inSettings == false)
        {
            FindObjectOfType<DOTweenAnimation>().DORestartAllById("SettingsOut");
        }
    }
}
