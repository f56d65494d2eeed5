/*
 * Swaps a sprite out of sight. ChangeToSprite only stores the sprite and sets a flag; Update then
 * moves targetTransform to hidingPlace, swaps the renderer's sprite there and moves it back to
 * where it started.
 */
using UnityEngine;

public class ShySpriteChanger : MonoBehaviour {


    public Transform targetTransform;
    public Transform hidingPlace;
    public SpriteRenderer renderer;
    public float moveSpeed;

    Vector3 initialLocation;
    bool isChanging = false;
    Sprite targetSprite;

    void Start () {
        initialLocation = targetTransform.position;
    }

    bool IsAtTarget()
    {
        return (targetTransform.position - hidingPlace.position).magnitude < 0.001;
    }

    public void ChangeToSprite(Sprite sprite)
    {
        targetSprite = sprite;
        isChanging = true;
    }

	void Update () {

        Vector3 target = (isChanging) ? hidingPlace.position : initialLocation;

        // The arrival check runs before this frame's move, so the swap happens on the frame after
        // the object reaches the hiding place.
        if(isChanging && IsAtTarget())
        {
            renderer.sprite = targetSprite;
            isChanging = false;
        }

        Vector3 distance = target - targetTransform.position;
        // Min keeps the step from overshooting; at zero distance the normalized vector is zero, so
        // the object stays put.
        distance = distance.normalized * Mathf.Min(Time.deltaTime * moveSpeed , distance.magnitude);

        targetTransform.position += distance;
    }
}
