/*
 * Slides a set of transforms between their placed positions and their hiding spots at a fixed
 * speed. Start records each placed position and hides the item. SetVisible only flips a flag, and
 * Update moves every item toward the chosen end each frame.
 */
using UnityEngine;

public class LabelTongues : MonoBehaviour {

    const float SPEED = 4000.0f;

    [System.Serializable]
    public class HiddenThing
    {
        public Transform thing;
        public Transform targetLocation;
        [HideInInspector]
        public Vector3 startPoint;
    }

    public HiddenThing[] things;
    private bool isVisible = false;

    void Start () {
        foreach(HiddenThing thing in things)
        {
            // Items start hidden at targetLocation and slide to their placed position once
            // SetVisible(true) is called.
            thing.startPoint = thing.thing.position;
            thing.thing.position = thing.targetLocation.position;
        }
        isVisible = false;
    }

    public void SetVisible(bool isVisible)
    {
        this.isVisible = isVisible;
    }

	void Update () {
        foreach(HiddenThing thing in things)
        {
            Vector3 target = (isVisible) ? thing.startPoint : thing.targetLocation.position;
            Vector3 distance = target - thing.thing.position;
            // Capping the step at SPEED times the frame time gives a constant rate and lands
            // exactly without overshooting; at 60 fps the cap is about 66.7 units per frame.
            if(distance.magnitude > Time.deltaTime * SPEED)
            {
                distance = distance.normalized * Time.deltaTime * SPEED;
            }
            thing.thing.position += distance;
        }
	}
}
