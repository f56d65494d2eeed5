/*
 * Lets icons dropped onto a trigger choose a character. When a collider carrying a UI Image
 * enters, its sprite is looked up in the mappings. The matching person sprite goes to the
 * ShySpriteChanger and is kept for StartGameButton to read.
 */
using UnityEngine;

using UnityEngine.UI;

public class SpritePicker : MonoBehaviour {

    public ShySpriteChanger spriteChanger;
    public Sprite currentSprite;

    [System.Serializable]
    public class SpritePickerMapping
    {
        public Sprite iconSprite;
        public Sprite personSprite;
    }

    public SpritePickerMapping[] spriteMappings;

    void OnTriggerEnter2D(Collider2D other)
    {
        Image image = other.GetComponent<Image>();

        if(image != null)
        {
            foreach(SpritePickerMapping mapping in spriteMappings)
            {
                // Every mapping is checked, so if several share the same icon the last match wins.
                if(mapping.iconSprite == image.sprite)
                {
                    spriteChanger.ChangeToSprite(mapping.personSprite);
                    currentSprite = mapping.personSprite;
                }
            }
        }
    }

    public Sprite GetCurrentSprite()
    {
        return currentSprite;
    }
}
