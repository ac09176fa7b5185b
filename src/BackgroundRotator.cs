/*
 * Each frame, swaps the attached Image's sprite between a widescreen and a portrait version
 * whenever the screen size has changed.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackgroundRotator : MonoBehaviour
{
    public Sprite portaitVersion;
    public Sprite widescreenVersion;

    Image image;
    /// <summary>
    /// Starts at zero, so the first Update normally sets a sprite.
    /// </summary>
    Vector2 lastSize = new Vector2();
    // Use this for initialization
    void Start()
    {
        image = GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {
        if (lastSize.x != Screen.width || lastSize.y != Screen.height)
        {
            // A square screen gets the portrait sprite.
            if (Screen.width > Screen.height)
            {
                image.sprite = widescreenVersion;
            }
            else {
                image.sprite = portaitVersion;
        }

            lastSize.x = Screen.width;
            lastSize.y = Screen.height;
        }
    }
}
