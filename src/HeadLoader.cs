using UnityEngine;

public class HeadLoader : MonoBehaviour
{
    public bool isRight;

    // Use this for initialization
    void Start ()
    {
        // The right or left sprite is chosen by the isRight flag set in the inspector.
        var sprite = isRight ? GameState.rightSprite : GameState.leftSprite;
        // leave it at the last sprite if null
        if (sprite != null)
        {
            GetComponent<SpriteRenderer>().sprite = sprite;
        }
    }
}
