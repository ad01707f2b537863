using UnityEngine;
using System.Collections;

//this script controls the movement of 'Bit', the thing you control
//There a few things that I don't want to change that I have hard coded, what you see currently is very
//tuned and runs really smoothly

public class BitController : MonoBehaviour {

    public float speed;                     //how fast Bit moves along the y axis
    public float steer;                     //how fast Bit rotates on the z-axis, or simply - how fast Bit turns
    public GameObject destroyParticles;        //reference to Bit's destruction particle effects
    [HideInInspector]
    public bool isDead = true;                           //is the player dead? defaults to true because you wanna see Bit idle at the start screen, this gets set to false when the game starts in Manager
   
    void Start ()
    {        
    }

	void Update ()
    {
        //if we're not dead, do the following . . .

        if (!isDead)
        {
            //move Bit along his y axis at the 'speed' modified by time
            transform.Translate(0, speed * Time.deltaTime, 0);

            //turns Bit when arrow keys are pressed, up to the speed of 'steer' modified by time
            if (Input.GetKey (KeyCode.LeftArrow))
            {
                // Holding both arrows applies both rotations in the same frame, so they cancel.
                transform.Rotate(0, 0, steer * Time.deltaTime);
            }
            if (Input.GetKey(KeyCode.RightArrow))
            {
                transform.Rotate(0, 0, -steer * Time.deltaTime);
            }

            //TOUCH CONTROLS
            //mobile touch controls where if you touch the left side of the screen and rotate, if you touch te right side, rotate the other way
            foreach (var touch in Input.touches)
            {
                // Screen.width / 2 is integer division. A touch exactly on that column turns
                // neither way, and each touch applies its own turn, so touching both halves
                // cancels out.
                if (touch.position.x < Screen.width / 2)
                {
                    transform.Rotate(0, 0, steer* Time.deltaTime);
                }
                else if (touch.position.x > Screen.width / 2)
                {
                    transform.Rotate(0, 0, -steer * Time.deltaTime);
                }
            }
        }
    }

    //instantiate the particles on Bit's location and disable his collider
    public void DestroyPlayer()
    {
        Instantiate(destroyParticles, transform.position, transform.rotation);
        // Only the collider is turned off here, which stops further hits; isDead is not changed by
        // this method.
        GetComponent<BoxCollider2D>().enabled = false;
    }

    /// <summary>
    /// Fires when the sprite leaves every camera's view. That only matters while playing, because
    /// DynamicObject then jumps Bit to the far edge.
    /// </summary>
    void OnBecameInvisible ()
    {
        if (!isDead)
        {
            // Started by name so the StopCoroutine call inside can refer to it by the same string.
            StartCoroutine("HideTrail");
        }
    }

    /// <summary>
    /// With the trail off for 0.192 s, the wrap jump does not draw a streak across the screen.
    /// </summary>
    IEnumerator HideTrail()
    {
        GetComponent<TrailRenderer>().enabled = false;
        yield return new WaitForSeconds(.192f);
        GetComponent<TrailRenderer>().enabled = true;
        StopCoroutine("HideTrail");
    }
}
