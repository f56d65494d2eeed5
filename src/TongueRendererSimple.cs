/*
 * Draws a tongue as a chain of spawned segments bent along the line from tongueBase to tongueTip.
 * Start spawns them, links each collider to the parent Tongue and Kisser, and hands the array to
 * the Tongue. Update tracks the object's motion, pins the tip at the opponent's hit box and
 * computes segment targets from several sine waves.
 */
using UnityEngine;
using System.Collections.Generic;

public class TongueRendererSimple : MonoBehaviour
{
    GameObject[] segments;

    public GameObject template;
    public Transform tongueBase;
    public Transform tongueTip;
    public Color tongueColor;

    Vector3 previousPosition = new Vector3();

    float verticalVelocity = 0;
    float horizontalVelocity = 0;

    float verticalWiggleOffset = 0;
    float horizontalWiggleOffset = 0;

    float block = 0;
    float blockTarget = 0;

    public int numSegments = 20;
    public const float BLOCK_SPEED = 4.0f;
    public const float BLOCK_MAG = 0.3f;

    private const float MIN_SCALE = 0.75f;
    private const float MAX_SCALE = 1.5f;

    void Start()
    {
        InitializeSegments();
        // This is kept in the Kisser's local space, so UpdateVelocity measures movement relative
        // to the kisser rather than in the world.
        previousPosition = GetKisser().transform.InverseTransformPoint(transform.position);
    }

    void InitializeSegments()
    {
        List<GameObject> segmentList = new List<GameObject>();
        for (int i = 0; i < numSegments; i++)
        {
            GameObject g = (GameObject)Instantiate(template);
            TongueCollider c = g.GetComponentInChildren<TongueCollider>();
            TongueSegment s = g.GetComponentInChildren<TongueSegment>();
            s.SetSegmentColor(tongueColor);
            c.tongue = GetTongue();
            c.kisser = GetKisser();
            segmentList.Add(g);
        }
        segments = segmentList.ToArray();
        GetTongue().SetSegments(segments);

        UpdateSegmentPositions();
    }

    Tongue GetTongue()
    {
        return GetComponentInParent<Tongue>();
    }

    Kisser GetKisser()
    {
        return GetComponentInParent<Kisser>();
    }

    public void SetBlock(float amount)
    {
        blockTarget = Mathf.Clamp(amount, 0, 1);
    }

    void UpdateSegmentPositions()
    {
        float verticalDistance = Mathf.Abs(tongueBase.position.y - tongueTip.position.y) / 2;
        Vector3 lower = new Vector3(tongueBase.position.x, transform.position.y, 10);
        Vector3 upper = new Vector3(tongueTip.position.x, transform.position.y, 10);
        float tipY = transform.position.y;
        float tongueVerticalAngle = GetTongue().vertical;
        float tongueHorizontalAngle = GetTongue().horizontal;

        verticalWiggleOffset += verticalVelocity;
        horizontalWiggleOffset += horizontalVelocity * 10;


        for (int i = 0; i < segments.Length; i++)
        {
            // t runs from 0 at the base and stops one step short of the tip; for 20 segments it is
            // 0, 0.05 up to 0.95.
            float segmentPosition = i / (float)(segments.Length);
            GameObject segment = segments[i];

            // An arc set by the vertical angle and faded by 1 − t², full at the base and about 0.1
            // at t 0.95.
            float angleCurve = Mathf.Sin(3.14159f * (segmentPosition + tongueVerticalAngle) + 45 * (Mathf.PI / 180));
            angleCurve *= (1 - segmentPosition * segmentPosition);

            // A sway that grows with t²; its phase is driven by this object's height and by the
            // accumulated vertical velocity.
            float offset = Mathf.Sin(3.14159f * segmentPosition + tipY + verticalWiggleOffset);
            offset *= segmentPosition * segmentPosition;
            offset *= 0.5f;

            // A ripple of five half-waves that travels as horizontalWiggleOffset grows, scaled by
            // the horizontal velocity and by t.
            float horizontalWiggle = Mathf.Sin(3.14159f * segmentPosition * 5 + horizontalWiggleOffset * -1);
            float tongueMovementMagnitude = Mathf.Clamp(horizontalVelocity * 2, -0.5f, 1);
            horizontalWiggle *= tongueMovementMagnitude;
            horizontalWiggle *= segmentPosition;

            float blockWiggle = Mathf.Sin(3.14159f * segmentPosition * 10);
            blockWiggle *= BLOCK_MAG * block;
            blockWiggle *= segmentPosition * segmentPosition;

            // An idle sway with a two-second period, up to 0.1 at the base and fading toward the
            // tip.
            float finalWiggle = Mathf.Sin(3.14159f * Time.time) * 0.5f;
            finalWiggle *= .2f * (1-segmentPosition);


            Vector3 basePosition = lower + (upper - lower) * segmentPosition;
            basePosition.y += (angleCurve + offset + horizontalWiggle + blockWiggle + finalWiggle)*verticalDistance;
            // The summed terms are scaled by verticalDistance and only handed to each segment's
            // ContinuousMover as its target.
            segment.GetComponent<ContinuousMover>().ContinuousMove(basePosition);
        }

        foreach (GameObject segment in segments)
        {
            // Every segment gets the same scale, e.g. 1.5 when the horizontal angle is 0 and 0.75
            // when it is 1.
            float scale = MIN_SCALE + MIN_SCALE * Mathf.Pow(1 - tongueHorizontalAngle, 2);
            segment.transform.localScale = new Vector3(scale, scale, scale);
        }
    }

    void ClampTip()
    {
        Kisser otherKisser = GetKisser().GetOtherKisser();
        if(otherKisser != null) {
            Vector3 position = tongueTip.transform.position;
            Vector3 oPosition = otherKisser.hitBox.transform.position;

            // When facing right the tip may not pass right of the opponent's hit box, and when
            // facing left it may not pass left of it; a tip that does is pinned to the hit box's
            // x.
            if ((GetKisser().direction == Kisser.Direction.Right && position.x > oPosition.x) ||
                (GetKisser().direction == Kisser.Direction.Left && position.x < oPosition.x))
            {
                Vector3 newPosition = tongueTip.transform.position;
                newPosition.x = otherKisser.hitBox.transform.position.x;
                tongueTip.transform.position = newPosition;
            }
        }
    }

    void UpdateVelocity()
    {

        Transform trans = GetKisser().transform;
        Vector3 currentPosition = trans.InverseTransformPoint(transform.position);

        // Each frame the vertical velocity decays by 3.2 times the frame time and the horizontal
        // one by 1 times it. They then add a third of the local rise and minus the local x
        // movement.
        verticalVelocity -= verticalVelocity * 0.8f * Time.deltaTime * 4;
        horizontalVelocity -= horizontalVelocity * 0.5f * Time.deltaTime * 2;
        verticalVelocity += (currentPosition.y - previousPosition.y) / 3;
        horizontalVelocity += (currentPosition.x - previousPosition.x) * -1;

        verticalVelocity = Mathf.Clamp(verticalVelocity, -0.5f, 0.5f);
        horizontalVelocity = Mathf.Clamp(horizontalVelocity, -0.025f, 0.1f);

        previousPosition = currentPosition;
    }

    void UpdateBlockWiggle()
    {
        // Each frame closes BLOCK_SPEED times the frame time of the gap, about 6.7% at 60 fps.
        block += (blockTarget - block) * Time.deltaTime * BLOCK_SPEED;
    }

    void Update()
    {
        UpdateVelocity();
        ClampTip();
        UpdateSegmentPositions();
        UpdateBlockWiggle();
    }
}
