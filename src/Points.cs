/*
 * A collectible point. When the player touches it, it plays a sound, spawns particles, hides
 * itself and scores through Manager.AddPoint. Half a second later it reappears at a random spot.
 * The same object is reused each time instead of being destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Points : MonoBehaviour {

    public GameObject destroyParticles;
    public AudioClip picked;

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            SoundManager.instance.PlaySingle(picked);
            Instantiate(destroyParticles, this.transform.position, this.transform.rotation);
            // The collider is disabled right away, so further contact during the half-second
            // hidden period cannot score again.
            GetComponent<CircleCollider2D>().enabled = false;
            GetComponent<SpriteRenderer>().enabled = false;
            FindObjectOfType<Manager>().AddPoint();
            StartCoroutine("NewPoint");
        }
    }

    private IEnumerator NewPoint()
    {
        // The integer Range excludes its upper bound, so x is a whole number from -7 to 6. The
        // point moves while it is still hidden.
        transform.position = new Vector3(UnityEngine.Random.Range(-7, 7), UnityEngine.Random.Range(4, -4), 0);

        yield return new WaitForSeconds(0.5f);

        GetComponent<CircleCollider2D>().enabled = true;
        GetComponent<SpriteRenderer>().enabled = true;
        GetComponent<DOTweenAnimation>().DOPlayById("Spawned");
        GetComponent<DOTweenAnimation>().DORestartById("Spawned");
        StopCoroutine("NewPoint");
    }
}
