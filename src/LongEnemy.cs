using UnityEngine;

//this script is very simple, it's just for the really basic long, thin walls that travel horizontally
public class LongEnemy : MonoBehaviour
{
    public float speed;     //what speed? positive or negative? This is set allowing for it to go in either direction

    private void Awake()
    {
    }

    //obviously, set its initial movement direction, set its scale and kill it after a while
    void Start ()
    {
        // Right-side spawns move left at 2 and left-side spawns move right. At x exactly 0 the
        // inspector speed is kept.
        if (transform.position.x > 0)
        {
            speed = -2f;
        }
        else if (transform.position.x < 0)
        {
            speed = 2f;
        }
        // The int overloads exclude the max: width 2 to 8, height 20 to 50.
        transform.localScale = new Vector3(Random.Range(2, 9), Random.Range(20, 51), 1);
        // Lifetime is 12 s.
        Invoke("DeathTime", 12);
    }
    //obviously, translate along its movement axis
    void Update ()
    {
        // Translate is in local space, so any rotation on the wall changes its travel direction.
        transform.Translate(speed * Time.deltaTime, 0, 0);
    }

    //if it collides with Bit, drop the shield and end the game
    void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.tag == "Player")
        {
            // The shield is switched off first, so EndGame runs with isShielded already false.
            FindObjectOfType<Manager>().isShielded = false;
            FindObjectOfType<Manager>().EndGame();
        }
    }

    void DeathTime()
    {
        Destroy(gameObject);
    }
}
