using UnityEngine.UI;
using UnityEngine;
using UnityEngine.PostProcessing;

//this script was quickly put together in a hurry so it's a little rough. It basically swaps the entire color scheme
//from white to black and vice versa. This effect heavily relies on the 'invertColors' int in the Manager script. 0 for
//normal mode and 1 for inverted mode.
public class ColorInverter : MonoBehaviour
{
    //PLENTY of references all over the scene, could differ from project to project, but this is what was needed for this
    public SpriteRenderer enemy;
    public SpriteRenderer spinningEnemy;
    public SpriteRenderer spinningEnemyTwo;
    public SpriteRenderer longEnemy;
    public ParticleSystem enemyParticles;
    public ParticleSystem playerParticles;
    public PostProcessingProfile PPProfile;
    public Shadow[] shadows;
    public Text gameTitle;
    public Text purchaseNoAds;
    public Text invert;
    public Text score;
    public Text tutorialLeft;
    public Text tutorialRight;
    public Text tutorialPause;
    public Text nearMiss;
    public Text pause;
    public Text quality;
    public Text soundToggle;
    public Text info;
    public Image settingsImage;
    public Image panelImage;

    /// <summary>
    /// Reads Manager.invertColors: 1 applies the dark scheme, 0 the light one, and any other value
    /// changes nothing. Both branches must set the same references or toggling leaves stale
    /// colours.
    /// </summary>
    public void StartInvert ()
    {
        //if it's turned on . . .
        if (FindObjectOfType<Manager>().invertColors == 1)
        {
            //make the text to let you know how to toggle this
            invert.text = "INVERT COLORS: ON";

            //swap the background color
            FindObjectOfType<Camera>().backgroundColor = Color.black;

            //swap chromatic aberration and vignette and now bloom
            if (FindObjectOfType<Manager>().highQuality)
            {
                // Chromatic aberration is only touched in high quality; in low quality its
                // component keeps whatever state it had.
                FindObjectOfType<Camera>().GetComponent<CameraFilterPack_Color_Chromatic_Aberration>().enabled = false;
                PPProfile.vignette.enabled = false;
                // Dark mode swaps vignette for bloom; the light branch does the reverse.
                PPProfile.bloom.enabled = true;
            } else
            {
                PPProfile.vignette.enabled = false;
                PPProfile.bloom.enabled = false;
            }

            //swap the color of Bit and his trail renderer
            FindObjectOfType<BitController>().GetComponent<SpriteRenderer>().color = Color.white;
            // Only the trail's start colour is set; its end colour is left as configured.
            FindObjectOfType<BitController>().GetComponent<TrailRenderer>().startColor = Color.white;

            //swap the color of enemy particles and player particles
            var enemyParticlesMain = enemyParticles.main;
            var playerParticlesMain = playerParticles.main;
            // The colour-over-lifetime gradient comes from the particle system on the enemy
            // sprite's object, not from enemyParticles.
            var colorOverLifetime = enemy.GetComponent<ParticleSystem>().colorOverLifetime;
            Gradient gradient = new Gradient();
            // A single white colour key, with alpha fading from 1 at birth to 0 at death.
            gradient.SetKeys(new GradientColorKey[] { new GradientColorKey(Color.white, 1.0f) }, new GradientAlphaKey[] { new GradientAlphaKey(1.0f, 0.0f), new GradientAlphaKey(0.0f, 1.0f) });
            colorOverLifetime.color = gradient;
            enemyParticlesMain.startColor = Color.white;
            playerParticlesMain.startColor = Color.white;

            //swap the entire color scheme (enemies, texts, images, etc)
            enemy.color = Color.white;
            spinningEnemy.color = Color.white;
            spinningEnemyTwo.color = Color.white;
            longEnemy.color = Color.white;
            soundToggle.color = Color.white;
            quality.color = Color.white;
            foreach (var shadow in shadows)
            {
                // Shadows take the same colour as the text they sit under.
                shadow.effectColor = Color.white;
            }
            gameTitle.color = Color.white;
            purchaseNoAds.color = Color.white;
            invert.color = Color.white;
            info.color = Color.white;
            // These texts get alpha 0, so running StartInvert while they are showing hides them.
            score.color = new Color(1, 1, 1, 0);
            tutorialRight.color = new Color(1, 1, 1, 0);
            tutorialLeft.color = new Color(1, 1, 1, 0);
            tutorialPause.color = new Color(1, 1, 1, 0);
            nearMiss.color = new Color(1, 1, 1, 0);
            pause.color = new Color(1, 1, 1, 0);
            settingsImage.color = Color.white;
            panelImage.color = Color.white;
        }

        //same as if it's turned on but use all black colors instead and change the invert text to say INVERT COLORS: OFF
        else if (FindObjectOfType<Manager>().invertColors == 0)
        {
            invert.text = "INVERT COLORS: OFF";

            FindObjectOfType<Camera>().backgroundColor = Color.white;

            if (FindObjectOfType<Manager>().highQuality)
            {
                FindObjectOfType<Camera>().GetComponent<CameraFilterPack_Color_Chromatic_Aberration>().enabled = true;
                PPProfile.vignette.enabled = true;
                PPProfile.bloom.enabled = false;
            }
            else
            {
                PPProfile.vignette.enabled = false;
                PPProfile.bloom.enabled = false;
            }

            FindObjectOfType<BitController>().GetComponent<SpriteRenderer>().color = Color.black;
            FindObjectOfType<BitController>().GetComponent<TrailRenderer>().startColor = Color.black;

            var enemyParticlesMain = enemyParticles.main;
            var playerParticlesMain = playerParticles.main;
            var colorOverLifetime = enemy.GetComponent<ParticleSystem>().colorOverLifetime;
            Gradient gradient = new Gradient();
            gradient.SetKeys(new GradientColorKey[] { new GradientColorKey(Color.black, 1.0f) }, new GradientAlphaKey[] { new GradientAlphaKey(1.0f, 0.0f), new GradientAlphaKey(0.0f, 1.0f) });
            colorOverLifetime.color = gradient;
            enemyParticlesMain.startColor = Color.black;
            playerParticlesMain.startColor = Color.black;      

            enemy.color = Color.black;
            spinningEnemy.color = Color.black;
            spinningEnemyTwo.color = Color.black;
            longEnemy.color = Color.black;
            soundToggle.color = Color.black;
            quality.color = Color.black;
            foreach (var shadow in shadows)
            {
                shadow.effectColor = Color.black;
            }
            gameTitle.color = Color.black;
            purchaseNoAds.color = Color.black;
            invert.color = Color.black;
            info.color = Color.black;
            score.color = new Color(0, 0, 0, 0);
            tutorialRight.color = new Color(0, 0, 0, 0);
            tutorialLeft.color = new Color(0, 0, 0, 0);
            tutorialPause.color = new Color(0, 0, 0, 0);
            nearMiss.color = new Color(0, 0, 0, 0);
            pause.color = new Color(0, 0, 0, 0);
            settingsImage.color = Color.black;
            panelImage.color = Color.black;

        }
    }
}
