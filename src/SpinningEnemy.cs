/*
 * A spinning hazard that moves vertically toward the middle at 1.25 units per second, rotates 40
 * degrees per second and is destroyed after 20 seconds. Touching the player always ends the round,
 * because it clears the shield first.
 */
using UnityEngine;

public class SpinningEnemy : MonoBehaviour {

    public float speed;

    void Awake()
    {

    }
    void Start ()
    {
        // Direction comes from the side it spawned on. At y exactly 0, speed keeps its inspector
        // value.
        if(transform.position.y > 0)
        {
            speed = -1.25f;
        }
        else if(transform.position.y < 0)
        {
            speed = 1.25f;
        }

        //Destroy after a while.
        Invoke("DeathTime", 20f);
    }
	
	void Update ()
    {
        // World space keeps the movement vertical even as the sprite's own rotation changes.
        transform.Translate(0f, speed * Time.deltaTime, 0f, Space.World);

        transform.Rotate(0, 0, 40 * Time.deltaTime, Space.Self);
	}

    void OnCollisionEnter2D(Collision2D col)
    {
        if(col.gameObject.tag == "Player")
        {
            // Clearing the shield makes EndGame take the round-ending branch.
            FindObjectOfType<Manager>().isShielded = false;
            FindObjectOfType<Manager>().EndGame();
        }
    }

    void DeathTime()
    {
        Destroy(this.gameObject);
    }
}
