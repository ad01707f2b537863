/*
 * A falling power-up that sets a timed or one-shot flag on Manager when the player touches it. The
 * serialized flags choose between multiplier, shield and slow motion. After pickup, the timed
 * kinds stay alive but hidden until their coroutine resets the flag, because a destroyed object's
 * coroutines stop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PowerupManager : MonoBehaviour {

    [SerializeField]
    private bool isMultiplier, isShield, isSlowMo;

    public GameObject particles;
    public AudioClip picked;

    void Awake()
    {
        // The count includes this object, so a new power-up is destroyed when another with the
        // same tag already exists.
        if (GameObject.FindGameObjectsWithTag(gameObject.tag).Length > 1)
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        //Destroy after a while if not picked up.
        Invoke("DeathTime", 20f);
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.tag == "Player")
        {
            // Stops the 20-second timer, which could otherwise destroy the object mid-coroutine
            // and leave multiplier or slowmotion set.
            CancelInvoke("DeathTime");

            if (isMultiplier == true)
            {
                StartCoroutine("Multiplier");
            }

            if (isShield == true)
            {
               Shield();
            }

            if (isSlowMo == true)
            {
                StartCoroutine("SlowMotion");
           }

            Instantiate(particles, this.transform.position, this.transform.rotation);
            GetComponent<CircleCollider2D>().enabled = false;
            GetComponent<SpriteRenderer>().enabled = false;
            SoundManager.instance.PlaySingle(picked);
        }
    }

    /// <summary>
    /// A second shield picked up while already shielded gives a point instead. The object is
    /// destroyed at once because no timer depends on it.
    /// </summary>
    void Shield()
    {
        if (FindObjectOfType<Manager>().isShielded == false)
        {
            FindObjectOfType<Manager>().isShielded = true;
        }
        else if (FindObjectOfType<Manager>().isShielded == true)
        {
            FindObjectOfType<Manager>().AddPoint();
        }
        Destroy(gameObject);
    }
    IEnumerator Multiplier()
    {
        FindObjectOfType<Manager>().multiplier = true;
        // Scaled time is used here, so the multiplier lasts 20 real seconds during slow motion and
        // freezes while paused.
        yield return new WaitForSeconds(10);
        FindObjectOfType<Manager>().multiplier = false;
        Destroy(this.gameObject);
        StopCoroutine("Multiplier");
    }

    IEnumerator SlowMotion()
    {
        FindObjectOfType<Manager>().slowmotion = true;
        // Real time is used because slow motion itself halves the time scale; a scaled 10-second
        // wait would last 20 real seconds.
        yield return new WaitForSecondsRealtime(10);
        FindObjectOfType<Manager>().slowmotion = false;
        Destroy(this.gameObject);
        StopCoroutine("SlowMotion");
    }
	
	void Update () {
        // Falls one unit per scaled second, including while hidden after pickup.
        transform.Translate(0, -1f * Time.deltaTime, 0);
    }

    void DeathTime()
    {
        Destroy(this.gameObject);
    }
}
