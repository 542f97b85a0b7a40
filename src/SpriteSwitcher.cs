/*
 * Sets the sprite's name to the entry of sprites chosen by index, clamped so that out-of-range
 * values pick the first or last entry.
 */
using UnityEngine;

public class SpriteSwitcher : MonoBehaviour
{
    [SerializeField]
    private string[] sprites;
    [SerializeField]
    private UISprite sprite;


    void Awake()
    {
        if (sprite == null)
        {
            sprite = GetComponent<UISprite>();
        }
    }

    public int index
    {
        set
        {
            sprite.spriteName = sprites[Mathf.Clamp (value, 0, sprites.Length - 1)];
        }
    }
}
