using UnityEngine;

//this is the script for the regular falling enemies
public class Enemy : MonoBehaviour {

    public GameObject destroyParticles;     //these become active when enemies die
    private float minSpeed;                 //this is set depending on which side the enemy spawned
    private float maxSpeed;
    public AudioClip explosionSound;

    //if it spawns at the top, flip it over 180 degrees and use different speed values
    void Start()
    {
        // Top spawns are flipped and get positive speeds, so the negated Translate moves them
        // down. Bottom spawns get negative speeds and move up. At y exactly 0 both speeds stay 0
        // and the enemy never moves.
        if (transform.position.y > 0)
        {
            transform.localScale = new Vector3(3, -3, 1);
            minSpeed = 4.25f;
            maxSpeed = 9.32f;
        }
        else if (transform.position.y < 0)
        {
            minSpeed = -4.25f;
            maxSpeed = -9.32f;
        }
        // Lifetime is 4.5 s whether or not it hits anything.
        Invoke("DeathTime", 4.5f);      //destroys itself after 4.5 seconds so that they eventually go away
    }

    //translates the position by speed
    void Update()
    {
        // The speed is re-rolled every frame between the two bounds, e.g. 4.25 to 9.32 for top
        // spawns. The float Random.Range also accepts the reversed negative pair.
        transform.Translate(0, -Random.Range(minSpeed, maxSpeed) * Time.deltaTime, 0);
    }

    //procedurally spawns particle effects and calls appropriate Manager functions when certain colliders are hit
    //if the enemy hits Bit, it runs the end game method, otherwise it just explodes with a camera shake
    void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.tag == "Player")
        {
            SoundManager.instance.PlaySingle(explosionSound);
            // Destroy takes effect at the end of the frame, so transform is still readable for the
            // particles below.
            Destroy(gameObject);
            Instantiate(destroyParticles, transform.position, transform.rotation);
            FindObjectOfType<Manager>().EndGame();
        }
        else
        {
            SoundManager.instance.PlaySingle(explosionSound);
            // Only hits on something other than the player shake the camera.
            FindObjectOfType<CameraController>().ShakeCamera(.07f, .17f);
            Destroy(gameObject);
            Instantiate(destroyParticles, transform.position, transform.rotation);
        }
    }

    //reports a near miss to the Manager
    //checks that this is a player otherwise it would also count walls and would never stop counting
    //checks that the player isn't dead in the case of the player dying first
    void OnTriggerExit2D(Collider2D col)
    {
        // A near miss counts when the player leaves this trigger while still alive.
        if (col.gameObject.tag == "Player" && !FindObjectOfType<BitController>().isDead)
        {
            FindObjectOfType<Manager>().CallNearMiss();
        }
    }

    void DeathTime()
    {
        Destroy(gameObject);
    }
}
