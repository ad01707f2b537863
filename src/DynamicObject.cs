using UnityEngine;

//this script controls the position of the gameobject that has this attached to it
public class DynamicObject : MonoBehaviour
{
    private Vector2 screenSize;
    private BoxCollider2D boxCollider;
    private Bounds bounds;

    private void Start()
    {
        // World position of the screen's top-right corner, worked out once. The wrap assumes the
        // view is centred on the origin, so the opposite edge is -screenSize.
        screenSize = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
        boxCollider = GetComponent<BoxCollider2D>();
    }

    //basically, just say "hey don't go off screen" mostly for Bit but used in the background too
    private void Update()
    {
        // Without a BoxCollider2D, bounds keep zero extents and the object wraps at its centre
        // point.
        if (boxCollider != null)
        {
            bounds = boxCollider.bounds;
        }
        // Wraps only once the object is fully past an edge and places it just beyond the opposite
        // edge. The else-if chain handles one axis per frame.
        if (transform.position.x - bounds.extents.x > screenSize.x)
        {
            // z is forced to 0 on every wrap.
            transform.position = new Vector3(-screenSize.x - bounds.extents.x, transform.position.y, 0);
        }
        else if (transform.position.x + bounds.extents.x < -screenSize.x)
        {
            transform.position = new Vector3(screenSize.x + bounds.extents.x, transform.position.y, 0);
        }
        else if (transform.position.y - bounds.extents.y > screenSize.y)
        {
            transform.position = new Vector3(transform.position.x, -screenSize.y - bounds.extents.y, 0);
        }
        else if (transform.position.y + bounds.extents.y < -screenSize.y)
        {
            transform.position = new Vector3(transform.position.x, screenSize.y + bounds.extents.y, 0);
        }
    }
}
