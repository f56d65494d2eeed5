/*
 * Drives one tongue from two values kept in 0..1: horizontal for reach and vertical for height.
 * Input sets a target, and FixedUpdate steps the actual values toward it and rescales the
 * transform. While this tongue overlaps the other, it pushes both kissers and the other tongue's
 * target, which that tongue applies in its LateUpdate. Targets drift back into 0.2..0.8, and moves
 * outside that band tug the kisser forward or back.
 */
using UnityEngine;
using System.Collections.Generic;

public class Tongue : MonoBehaviour
{
    private float minWidth = 0.3f;
    private float maxWidth = 1f;
    private float minHeight = 0.1f;
    private float maxHeight = 0.4f;

    public float horizontal = 0.5f;
    public float vertical = 0.5f;

	private float targetHorizontal = 0.5f;
	private float targetVertical = 0.5f;

	private Vector2 externalPush = new Vector2 ();

    private static float TONGUE_SPEED = 80f;

    private static float TONGUE_PUSH_SELF_FACTOR = 0.5f;
    private static float TONGUE_PUSH_OTHER_FACTOR = 0.8f;

    private static float TONGUE_TUG_FORTH_FACTOR = 0.15f;
    private static float TONGUE_TUG_BACK_FACTOR = 0.05f;

    private static float ELASTIC_SPEED = 7f;
    private static float horizontalElastic = 0.8f;
    private static float horizontalElasticMin = 0.2f;

    public float maxVelocity = 1f;

    /// <summary>
    /// The tongue owns these segment objects and destroys them in OnDestroy.
    /// </summary>
    List<GameObject> tongueSegments = new List<GameObject>();

    // Use this for initialization
    void Start ()
    {
        this.MoveTongue(0.5f, 0.5f);
    }

    void OnDestroy ()
    {
        foreach (var segment in tongueSegments)
        {
            GameObject.Destroy(segment);
        }
    }

    public GameObject[] GetSegments()
    {
        return tongueSegments.ToArray();
    }

    public void SetSegments(GameObject[] segments)
    {
        tongueSegments = new List<GameObject>(segments);
    }

    /// <summary>
    /// Returns the segment farthest from the tongue's own position on x; with no segments, or none
    /// offset, it gives the zero vector.
    /// </summary>
    public Vector3 GetTipPosition()
    {
        // iterate through all segments
        // find the one furthest from the tongue horizontally
        var max_distance = 0f;
        var max_pos = new Vector3();
        foreach (var segment in tongueSegments)
        {
            var distance = Mathf.Abs(segment.transform.position.x - this.transform.position.x);
            if (distance > max_distance)
            {
                max_distance = distance;
                max_pos = segment.transform.position;
            }
        }
        return max_pos;
    }

    public Kisser GetKisser()
    {
        return this.gameObject.GetComponentInParent<Kisser>();
    }

    void FixedUpdate()
    {
        UpdateTongue();
    }

	/// <summary>
	/// Pushes received from the other tongue during the physics step are added to the target once
	/// and then cleared.
	/// </summary>
	void LateUpdate()
	{
		targetHorizontal += externalPush.x;
		targetVertical += externalPush.y;
		externalPush = new Vector2 ();
	}

    public void AddTongueSegment(GameObject segment)
    {
        tongueSegments.Add(segment);
    }

    private void PositionTongue(float horizontal, float vertical)
    {
		if (horizontal > 1f)
		{
			horizontal = 1f;
		}
		if (horizontal < 0f)
		{
			horizontal = 0f;
		}
		if (vertical > 1f)
		{
			vertical = 1f;
		}
		if (vertical < 0f)
		{
			vertical = 0f;
		}
        this.horizontal = horizontal;
        this.vertical = vertical;
        // Reach maps to width 0.3..1 and inversely to height 0.4..0.1, and vertical maps to local
        // y from -0.5 to 0.5; horizontal 0.5 gives a scale of 0.65 by 0.25.
        var position = transform.localPosition;
        position.y = -0.5f + vertical;
        var width = minWidth + (maxWidth - minWidth) * horizontal;
        var height = minHeight + (maxHeight - minHeight) * (1 - horizontal);
        var scale = new Vector3(width, height, 0);
        transform.localScale = scale;
        transform.localPosition = position;
    }

    void PullKisser(float dx)
    {
        GetKisser().Pull(-dx);
    }

    void UpdateTongue ()
	{
        var diff_h = targetHorizontal - horizontal;
        var diff_v = targetVertical - vertical;
        // Each step moves by the gap times 80·deltaTime, clamped so it never passes the target.
        // With a 0.02 s step the factor is 1.6, so the clamp lands on the target in one step.
        var dh = Mathf.Clamp(diff_h * Time.deltaTime * TONGUE_SPEED, -Mathf.Abs(diff_h), Mathf.Abs(diff_h));
        var dv = Mathf.Clamp(diff_v * Time.deltaTime * TONGUE_SPEED, -Mathf.Abs(diff_v), Mathf.Abs(diff_v));

        this.PositionTongue(this.horizontal + dh, this.vertical + dv);

        if (this.GetKisser().IsHittingTongue())
        {
            var otherTongue = this.GetKisser().GetTongueHitting();
            var otherKisser = otherTongue.GetKisser();
            var tip_distance = Mathf.Abs(GetTipPosition().x - otherTongue.GetTipPosition().x);
            // While overlapping with tips more than 1 apart, the target reach shrinks by
            // 2·horizontal per second.
            if (tip_distance > 1f)
            {
                targetHorizontal -= Time.deltaTime * 2f * horizontal;
            }
            // Extending against the other tongue by dh adds 0.25·dh forward to this kisser and
            // 0.4·dh backward to the other, and pushes the other tongue's reach back by dh.
            if (dh > 0.001)
            {
                var kisserRatio = 0.5f;
                this.GetKisser().velocity += dh * this.GetKisser().ForwardVector() * kisserRatio * TONGUE_PUSH_SELF_FACTOR;
                otherKisser.velocity -= dh * otherKisser.ForwardVector() * (1 - kisserRatio) * TONGUE_PUSH_OTHER_FACTOR;
				otherTongue.externalPush.x -= dh;
            }
            // Moving up from below, or down from above, carries the other tongue's target the same
            // way.
            if ((dv > 0.001 &&
                (transform.position.y < otherTongue.transform.position.y)) || (dv < -0.001 &&
                (transform.position.y > otherTongue.transform.position.y)))
            {
                otherTongue.externalPush.y += dv;
            }
        }

        // Targets above 0.8 or below 0.2 relax toward that band at 7 times the excess per second.
        if (targetHorizontal > horizontalElastic)
        {

            var diff = targetHorizontal - horizontalElastic;
            targetHorizontal = targetHorizontal - diff * Time.deltaTime * ELASTIC_SPEED;
        }
        if (targetHorizontal < horizontalElasticMin)
        {

            var diff = horizontalElasticMin - targetHorizontal;
            targetHorizontal = targetHorizontal + diff * Time.deltaTime * ELASTIC_SPEED;
        }
    }

	public bool IsBelowOtherTongue()
	{
		if (!this.GetKisser().IsHittingTongue())
		{
			return false;
		}

		var otherTongue = this.GetKisser().GetTongueHitting();
        return transform.position.y < otherTongue.transform.position.y;
	}

    public void MoveTongue(float horizontal, float vertical)
    {
		targetHorizontal = horizontal;
		targetVertical = vertical;
    }

	public Vector2 GetTargetPosition()
	{
		return new Vector2 (targetHorizontal, targetVertical);
	}

	public void SetTargetPosition(float horizontal, float vertical)
	{
		targetHorizontal = horizontal;
		targetVertical = vertical;
	}

	public Vector2 GetPosition()
	{
		return new Vector2 (horizontal, vertical);
	}

    public void MoveTongueHorizontal(float horizontal)
    {
		MoveTongue (horizontal, this.targetVertical);
    }

    public void DeltaMoveTongue(float dHorizontal, float dVertical)
    {
        // elasticity
        if (this.targetHorizontal > horizontalElastic)
        {
            var diff = this.targetHorizontal - horizontalElastic;
            this.GetKisser().velocity += this.GetKisser().ForwardVector() * diff * TONGUE_TUG_FORTH_FACTOR;
        }
        if (this.targetHorizontal < horizontalElasticMin)
        {
            var diff = horizontalElasticMin - this.targetHorizontal;
            var acceleration = this.GetKisser().ForwardVector() * -diff * TONGUE_TUG_BACK_FACTOR;
            this.GetKisser().velocity += acceleration;
        }
        // hitbox
        if (this.GetKisser().IsHittingTongue())
        {
            // While overlapping, pressing toward the other tongue vertically, or extending, is cut
            // to 70% before the target is clamped to 0..1.
            if ((this.IsBelowOtherTongue() && dVertical > 0) ||
                (!this.IsBelowOtherTongue() && dVertical < 0))
            {
                dVertical *= 0.7f;
            }
            if (dHorizontal > 0)
            {
                dHorizontal *= 0.7f;
            }
        }
        MoveTongue(Mathf.Clamp(targetHorizontal + dHorizontal, 0.0f, 1.0f), Mathf.Clamp(targetVertical + dVertical, 0.0f, 1.0f));
        
    }
}
