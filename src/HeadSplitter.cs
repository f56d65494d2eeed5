/*
 * Cuts the object's sprite in half at startup and layers the result against the other instances
 * that keep the same half. Meeting an undecided peer of the same half, an instance picks its layer
 * from the parity of SceneSeed.seed XOR isTop. Meeting a peer that has already decided, it takes
 * the opposite layer.
 */
using UnityEngine;

public class HeadSplitter : MonoBehaviour {

    public static int seed = 0;
    public bool isTop;

    bool isAbove = false;
    bool hasDecidedIfIsAboveOrNot = false;

    void Start () {
        SpriteRenderer renderer = GetComponent<SpriteRenderer>();
        Sprite oldSprite = renderer.sprite;

        Rect rect = renderer.sprite.rect;
        Vector2 pivot = new Vector2(0.5f, 0);

        // Example with a 200-pixel-high rect at y 0: isTop keeps y 0 to 100 with the pivot on its
        // upper edge, otherwise y 100 to 200 with the pivot on its lower edge, at 100 pixels per
        // unit.
        if(isTop)
        {
            rect.height = rect.height / 2;
            pivot.y = 1;
        } else {
            rect.y += rect.height / 2;
            rect.height = rect.height / 2;
        }

        Sprite newSprite = Sprite.Create(oldSprite.texture, rect, pivot, 100);
        renderer.sprite = newSprite;

        HeadSplitter[] splitters = (HeadSplitter[])FindObjectsOfType(typeof(HeadSplitter));
        foreach(HeadSplitter other in splitters)
        {
            if(other != this && other.isTop == isTop)
            {
                if(other.hasDecidedIfIsAboveOrNot)
                {
                    isAbove = !other.isAbove;
                } else {

                    isAbove = ((SceneSeed.seed % 2) == 0) ^ (isTop);
                    hasDecidedIfIsAboveOrNot = true;
                }
                renderer.sortingOrder = (isAbove)? 1 : -1;

            }
        }
    }
}
