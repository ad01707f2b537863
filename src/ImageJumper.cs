/*
 * Every two seconds, starting at once, shows a sprite picked at random from screens.
 */
using UnityEngine.UI;
using UnityEngine;

public class ImageJumper : MonoBehaviour
{
    public Image thisImage;
    public Sprite[] screens;

    private void Start()
    {
        InvokeRepeating("RandomSelect", 0, 2);
    }

    void RandomSelect()
    {
        // The int overload of Random.Range excludes Length, so the index stays in range.
        thisImage.sprite = screens[Random.Range(0, screens.Length)];
    }
}
