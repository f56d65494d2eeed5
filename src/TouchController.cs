/*
 * Turns touches, or the mouse when no touch is down, into tongue movement for the two kissers.
 * Each finger is bound to a side when it begins or first moves, and keeps that side in fingerSides
 * until it ends. Moves are scaled to screen fractions and amplified. The right side's x is flipped
 * before the move goes to that kisser's DeltaMoveTongue.
 */
using UnityEngine;
using System.Collections.Generic;

public class TouchController : MonoBehaviour {

    private Kisser leftKisser;
    private Kisser rightKisser;

    private static float horizontalAmplifier = 2;
    private static float verticalAmplifier = 1.3f;
    public Transform leftTip;
    public Transform rightTip;

    Vector2 mousePrevious;

    struct InputEvent{
        public int fingerId;
        public float x;
        public float y;
        public float dx;
        public float dy;
    }

    bool mirrorMode = false;

    //  Which side finger is controling. Used when determining the side
    //  for a finger beginning around the center.
    Dictionary<int, bool> fingerSides = new Dictionary<int, bool>();


	void Start () {
        Kisser[] kissers = (Kisser[])FindObjectsOfType(typeof(Kisser));
        foreach(Kisser kisser in kissers)
        {
            // A kisser facing right becomes the left one and one facing left becomes the right
            // one; if several match, the last one found is kept.
            if(kisser.direction == Kisser.Direction.Right) leftKisser = kisser;
            if(kisser.direction == Kisser.Direction.Left) rightKisser = kisser;
        }
    }
	
	void TouchBegin(InputEvent input)
    {
        // Add throws on a duplicate key, so an id must end before it begins again.
        fingerSides.Add(input.fingerId, DetermineSide(input.x, input.y));
    }

    Vector3 GetMidPoint()
    {
        return (leftKisser.transform.position + rightKisser.transform.position) / 2;
    }

    /**
     * Determine what side the finger is controlling
     */
    bool DetermineSide(float x, float y)
    {
        // true means the left kisser. In single-player every finger drives it; in multiplayer the
        // side depends on which side of the kissers' on-screen midpoint the finger lands.
        if (GameState.gameMode == GameState.GameMode.SinglePlayer)
        {
            return true;
        }
        else
        {
            Vector3 screenPoint = Camera.main.WorldToScreenPoint(GetMidPoint());
            if (x < screenPoint.x)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    void TouchEnd(InputEvent input)
    {
        fingerSides.Remove(input.fingerId);
    }

    void TouchContinue(InputEvent input)
    {
        // A finger whose begin was not seen is registered on its first move, such as the mirrored
        // cursor when mirror mode is switched on mid-press.
        if(!fingerSides.ContainsKey(input.fingerId))
        {
            fingerSides.Add(input.fingerId, DetermineSide(input.x, input.y));
        }

        // Deltas become fractions of the screen, and the right side's x is negated so that moving
        // toward the opponent is positive on both sides. For example, 50 px leftward on a 1000 px
        // screen for the right kisser gives 0.05, amplified to 0.1.
        float dx = input.dx / Screen.width * (fingerSides[input.fingerId] == false ? -1 : 1);
        float dy = input.dy / Screen.height;

        dx *= horizontalAmplifier;
        dy *= verticalAmplifier;

        Kisser kisser = (fingerSides[input.fingerId] == false) ? rightKisser : leftKisser;
        if(kisser != null) kisser.DeltaMoveTongue(dx, dy);
    }

    void StartFight()
    {
        GameManager manager = (GameManager)(FindObjectOfType(typeof(GameManager)));
        manager.StartFight();
    }

    TongueSegment GetTongueSegmentNearest(Vector3 position){
        List<GameObject> segments = new List<GameObject>();
        segments.AddRange(leftKisser.GetTongue().GetSegments());
        segments.AddRange(rightKisser.GetTongue().GetSegments());

        float shortestDistance = float.MaxValue;
        GameObject closest = null;

        // A linear search over both tongues, left first; on ties the strict less-than keeps the
        // earlier segment, and at least one segment must exist.
        foreach (GameObject seg in segments)
        {
            float distance = (seg.transform.position - position).magnitude;
            if (distance < shortestDistance)
            {
                shortestDistance = distance;
                closest = seg;
            }
        }

        return closest.GetComponent<TongueSegment>();
      
    }

    /**
     * Converts a Touch to an InputEvent
     */
    InputEvent TouchToInputEvent(Touch touch)
    {
        InputEvent e = new InputEvent();
        e.x = touch.position.x;
        e.y = touch.position.y;
        e.dx = touch.deltaPosition.x;
        e.dy = touch.deltaPosition.y;
        e.fingerId = touch.fingerId;

        return e;
    }

    /**
     * Converts the mouse to an InputEvent
     */
    InputEvent MouseToInputEvent()
    {
        InputEvent e = new InputEvent();
        e.x = Input.mousePosition.x;
        e.y = Input.mousePosition.y;
        // mousePrevious is refreshed at the end of every Update, so this is the movement over one
        // frame even while no button is held.
        e.dx = Input.mousePosition.x - mousePrevious.x;
        e.dy = Input.mousePosition.y - mousePrevious.y;
        e.fingerId = 1;

        return e;
    }

	void Update () {
        Touch[] touches = Input.touches;

        InputEvent mouse = MouseToInputEvent();
        if(touches.Length == 0)
        {
            // On the press frame both the down and the held checks are true, so a begin is
            // followed by a continue in the same frame.
            if(Input.GetMouseButtonDown(0)) TouchBegin(mouse);
            if(Input.GetMouseButton(0)) TouchContinue(mouse);
            if(Input.GetMouseButtonUp(0)) TouchEnd(mouse);

            if(mirrorMode)
            {
                // Finger 2 is the mouse reflected through the screen centre with negated deltas.
                // When it lands on the other side, it pushes toward the opponent just as the real
                // cursor does.
                InputEvent mirrorMouse;
                mirrorMouse.fingerId = 2;
                mirrorMouse.x = Screen.width - mouse.x ;
                mirrorMouse.y = Screen.height - mouse.y;
                mirrorMouse.dx = -mouse.dx;
                mirrorMouse.dy = -mouse.dy;

                if(Input.GetMouseButtonDown(0)) TouchBegin(mirrorMouse);
                if(Input.GetMouseButton(0)) TouchContinue(mirrorMouse);
                if(Input.GetMouseButtonUp(0)) TouchEnd(mirrorMouse);
            }
        } else {
            foreach(Touch touch in touches)
            {
                switch(touch.phase)
                {
                    case TouchPhase.Began:
                        TouchBegin(TouchToInputEvent(touch));
                        break;
                    case TouchPhase.Moved:
                    case TouchPhase.Stationary:
                        TouchContinue(TouchToInputEvent(touch));
                        break;
                    case TouchPhase.Ended:
                    case TouchPhase.Canceled:
                        TouchEnd(TouchToInputEvent(touch));
                        break;
                }
            }
        }

        if(Input.GetKeyDown("m")) {
            Debug.Log("Mirror mode " + ((!mirrorMode)? "enabled" : "disabled"));
            mirrorMode = !mirrorMode;
            // Switching off ends the mirrored cursor's finger, even while the mouse is held.
            if(!mirrorMode) fingerSides.Remove(2);
        }

        mousePrevious = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
	}
}
