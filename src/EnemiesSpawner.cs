using UnityEngine;

//this script controls the spawn pattern of the regular enemies and well . . . hmm its pretty simple
public class EnemiesSpawner : MonoBehaviour {

    public GameObject enemy;            
    public float ySpawnPosition;            //this is public because there's two spawners, one for the top and one for the bottom
    public float spawnTime = 1.3f;          //how long in between each spawn

    public void StartSpawn()            //triggers the invoke repeating, called in Manager by the tutorial in Enemies
    {
        // The first spawn is immediate. spawnTime is read only here, and each extra call adds
        // another repeating spawn.
        InvokeRepeating("Spawn", 0, spawnTime);
    }

    private void Spawn()
    {
        //the y position is set by the two different spawners, the x is randomized between -8 and 8, in other games where 
        //enemies spawn on a wider bound, this would need to be adjusted accordingly
        transform.position = new Vector2(Random.Range(-8, 9), ySpawnPosition);
        Instantiate(enemy, transform.position, transform.rotation);
    }
}
