/*
 * Lets a tongue segment's coloured sprite be tinted, as TongueRendererSimple does when it spawns
 * segments.
 */
using UnityEngine;

public class TongueSegment : MonoBehaviour {

    public SpriteRenderer coloredTongueSprite;

    public void SetSegmentColor(Color color)
    {
        coloredTongueSprite.color = color;
    }
}
