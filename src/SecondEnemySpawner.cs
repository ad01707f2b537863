/*
 * Once InvokeSpawn runs (it is called from PlayGame), schedules repeating spawns of long enemies
 * at the sides and spinning enemies at the top or bottom. Each spawn pauses power-ups for 10
 * seconds by cancelling Manager's SpawnPowerUp and rescheduling it. Manager.EndGame cancels the
 * invokes here.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class SecondEnemySpawner : MonoBehaviour {

	 public GameObject longEnemy;
     public GameObject spinningEnemy;

    public void InvokeSpawn()
    {
        // The integer Range excludes its upper bound: the first delay is 15 to 22 seconds and the
        // interval is 20 to 35. Both are drawn once per call, separately for each enemy type.
        InvokeRepeating("SpawnLong", Random.Range(15, 23), Random.Range(20, 36));
        InvokeRepeating("SpawnSpinning", Random.Range(15, 23), Random.Range(20, 36));
    }

    public void SpawnLong()
    {
        // Range(1, 3) yields only 1 or 2, so one of the two branches always runs.
        int side = Random.Range(1, 3);

        if (side == 1)
        {
            // Spawns at x = 10 or x = -10, with y a whole number from -2 to 2.
            transform.position = new Vector2(10, UnityEngine.Random.Range(-2, 3));
            Instantiate(longEnemy, transform.position, transform.rotation);
        }
        else if (side == 2)
        {
            transform.position = new Vector2(-10, UnityEngine.Random.Range(-2, 3));
            Instantiate(longEnemy, transform.position, transform.rotation);
        }

        StartCoroutine("SpawnEnemySetting");
    }

    void SpawnSpinning()
    {
        int side = Random.Range(1, 3);

        if (side == 1)
        {
            // y is -8.5 below the field or 8.5 above it. SpinningEnemy reads the sign of y to move
            // toward the middle.
            transform.position = new Vector2(UnityEngine.Random.Range(-8, 9), -8.5f);
            Instantiate(spinningEnemy, transform.position, transform.rotation);
        }
        else if (side == 2)
        {
            transform.position = new Vector2(UnityEngine.Random.Range(-8, 9), 8.5f);
            Instantiate(spinningEnemy, transform.position, transform.rotation);
        }

        StartCoroutine("SpawnEnemySetting");
    }

    /// <summary>
    /// After 10 seconds, power-ups resume with a 5-second first delay and then every 15 seconds.
    /// </summary>
    IEnumerator SpawnEnemySetting()
    {
        FindObjectOfType<Manager>().CancelInvoke("SpawnPowerUp");
        yield return new WaitForSeconds(10);
        FindObjectOfType<Manager>().InvokeRepeating("SpawnPowerUp", 5, 15);
        StopCoroutine("SpawnEnemySetting");
    }
}
