/*
 * Drops one power-up, chosen at random from powerUps, at a random point along the top.
 */
using UnityEngine;

public class PowerupSpawner : MonoBehaviour {

	 public GameObject[] powerUps;

    public void Spawn()
    {
        // Moves the spawner itself: x is a float in the range -6.5 to 7.5 and y is fixed at 7. Its
        // new position is then used for the instance.
        transform.position = new Vector2(UnityEngine.Random.Range(-6.5f, 7.5f), 7f);
        // The integer Range excludes its upper bound, so the index is always from 0 to Length-1.
        Instantiate(powerUps[UnityEngine.Random.Range(0, powerUps.Length)], transform.position, transform.rotation);
    }
}
