/*
 * Moves one head along x and runs its match state. In Avant it accelerates toward the other kisser
 * and brakes while tongues overlap; Smooch and Smother play out after a hitbox hit; Dead and Won
 * drift it backward or forward once GameManager decides a side. Tongue collider triggers report
 * overlaps and contacts, Tongue adds pushes to the public velocity, and MovementTick turns
 * velocity into position while keeping the heads apart. Health falls while the head is being hit,
 * and dropping below zero knocks the kisser back.
 */
using UnityEngine;
using System;

public class Kisser : MonoBehaviour
{
    public Direction direction;

    protected Tongue tongue;

    public GameObject hitBox;

    private bool movement_started = false;

    private const float ACCELERATION = 0.1f;
    private const float BLOCK_ACCELERATION = 0.05f;
    private const float DRAG = 2f;

    private const float HEALTH_REGEN_RATE = 0.1f;

    private const float MAX_SHAKINESS = 0.2f;
    private const float SHAKINESS_SPEED = 2f;

    private const float DAMAGE = 5f;
    private const float TONGUE_SHAKINESS = 3f;

    private const float SLOW_DISTANCE = 14f;
    private const float MAX_DISTANCE = 8.5f;

    private float smoochT = 0f;
    private Vector3 smoochStart = new Vector3();
    private Vector3 smoochEnd = new Vector3();
    private bool wasSmooched = false;

    /// <summary>
    /// Regenerates within 0 to 1, and ContinueBeingHit lowers it by 5 per second. From 1.0, about
    /// 0.2 s of steady contact takes it below zero, which in UpdateHealth gives a backward push of
    /// 0.3 and resets it to 1.
    /// </summary>
    private float health = 0.0f;

    private State state = State.Avant;

    private float storedVertical = 0f;
    private float storedHorizontal = 0f;
 
    public Rigidbody2D baseBody;

    /// <summary>
    /// Count of this kisser's tongue segment overlaps with the other tongue; tongueHitting is kept
    /// while any overlap remains.
    /// </summary>
    private int tongueSegmentsHitting = 0;
    private Tongue tongueHitting = null;
    private Kisser otherKisser;
    private bool isHittingOther = false;

    public bool isBeingHit = false;
    /// <summary>
    /// Set by the attacker's ContinueHittingKisser and cleared in LateUpdate. Damage is therefore
    /// applied at most once per frame however many segments touch the hitbox, and health only
    /// regenerates on frames without contact.
    /// </summary>
    private bool wasHitThisFrame = false;

    public Vector2 velocity = new Vector2(0, 0);

    public enum Direction
    {
        Left,
        Right
    }

    public enum State
    {
        Avant, Smooch, Smother, Dead, Won
    }

    void Start()
    {
        var tongues = gameObject.GetComponentsInChildren<Tongue>();
        if (tongues.Length == 1)
        {
            tongue = tongues[0];
        }
        else
        {
            throw new Exception("Wrong number of tongues found: " + tongues.Length);
        }
        var kissers = FindObjectsOfType(typeof(Kisser)) as Kisser[];
        foreach (Kisser k in kissers)
        {
            if (k != this)
            {
                otherKisser = k;
            }
        }
    }

    public Tongue GetTongue()
    {
        return tongue;
    }

    Shaker GetHeadShaker()
    {
        return GetComponentInChildren<Shaker>();
    }

    HitBox GetHitBox()
    {
        return GetComponentInChildren<HitBox>();
    }

    public Kisser GetOtherKisser()
    {
        return otherKisser;
    }

    public bool GetWasSmooched()
    {
        return wasSmooched;
    }

    public State GetState()
    {
        return state;
    }

    public bool IsMovingBackwards()
    {
        return (direction == Direction.Left && velocity.x > 0) ||
            (direction == Direction.Right && velocity.x < 0);
    }

    public void AddTongueHit(Tongue other)
    {
        tongueSegmentsHitting++;
        tongueHitting = other;
        this.UpdateTongueRenderer();
    }

    public void RemoveTongueHit()
    {
        tongueSegmentsHitting--;
        if (tongueSegmentsHitting <= 0)
        {
            tongueHitting = null;
        }
        this.UpdateTongueRenderer();
    }

    /// <summary>
    /// Block is 1 only while tongues overlap and this tongue reaches further than the other's (its
    /// horizontal value is larger); otherwise it is 0.
    /// </summary>
    private void UpdateTongueRenderer()
    {
        var block = 0.0f;
        if (this.IsHittingTongue())
        {
            var pos = GetTongue().GetPosition();
            if (pos.x > GetOtherKisser().GetTongue().GetPosition().x)
            {
                block = 1.0f;
            }
        }
        var tongueRenderer = GetComponentInChildren<TongueRendererSimple>();
        tongueRenderer.SetBlock(block);
    }

    public bool IsHittingTongue()
    {
        return tongueSegmentsHitting > 0;
    }

    public Tongue GetTongueHitting()
    {
        return tongueHitting;
    }

    public bool CanBeHit()
    {
        return state == State.Avant;
    }

    public bool IsHittingOther()
    {
        return isHittingOther;
    }

    public bool IsBeingHit()
    {
        return isBeingHit;
    }

    public void HitTongue(Tongue other)
    {
    }

    public void HitKisser(Kisser other)
    {
        // A hit on the other's hitbox only counts while approaching, not tongue-locked, and still
        // in Avant. It then marks both sides and puts this kisser into Smooch as the smoocher and
        // the other as smooched, which GameManager reads to end the match.
        if (IsMovingBackwards() || IsHittingTongue() || !CanBeHit())
        {
            return;
        }
		other.BeHit (this);
		HitOther (other);
		EnterSmoochState (false, other);
		other.EnterSmoochState (true, this);
    }

	public void ContinueHittingKisser(Kisser other)
	{
		if (IsHittingTongue ())
		{
			return;
		}

        // A target standing in several segment triggers in one frame takes only one round of
        // damage.
        if (other.wasHitThisFrame)
            return;
        other.wasHitThisFrame = true;
		ContinueHittingOther (other);
		other.ContinueBeingHit (this);
    }

    public void BeHit(Kisser other)
    {
        this.isBeingHit = true;
        velocity = new Vector2(0, 0);
    }

    public void HitOther(Kisser other)
    {
        isHittingOther = true;
    }

	/// <summary>
	/// Stops forward motion but leaves retreating speed alone. Raises head shake toward 0.2 at 0.4
	/// per second, drains health, and jitters the tongue target by up to 3·deltaTime on each axis.
	/// </summary>
	public void ContinueBeingHit(Kisser other)
	{
        if (!IsMovingBackwards())
		    this.velocity = new Vector2 (0, 0);
        var shaker = GetHeadShaker();
        shaker.shakiness = Mathf.Clamp(shaker.shakiness + Time.deltaTime * MAX_SHAKINESS * SHAKINESS_SPEED, 0.0f, MAX_SHAKINESS);
        health = health - Time.deltaTime * DAMAGE;
        var offset = new Vector2(UnityEngine.Random.Range(-Time.deltaTime,Time.deltaTime), UnityEngine.Random.Range(-Time.deltaTime,Time.deltaTime)) * TONGUE_SHAKINESS;
        var target = GetTongue().GetTargetPosition() + offset;
        GetTongue().SetTargetPosition(target.x, target.y);
	}

	public void ContinueHittingOther(Kisser other)
	{
		var ownBox = GetHitBox ();
        var pos = ownBox.transform.position;
        float distance = Mathf.Abs(pos.x - GetTongue().GetTipPosition().x);
        distance *= 1.5f;
	}

    public void CeaseHittingOther(Kisser other)
    {
        isHittingOther = false;
    }

	public void CeaseBeingHit(Kisser other)
	{
        isBeingHit = false;
	}

    public void BeBlocked(Kisser other)
    {
        this.velocity = ForwardVector() * -ACCELERATION;
    }

    public void BlockOther(Kisser other)
    {
        this.velocity = ForwardVector() * -BLOCK_ACCELERATION;
    }

    public void MoveTongue(float width, float height)
    {
        tongue.MoveTongue(width, height);
    }

    public void DeltaMoveTongue(float dHorizontal, float dVertical)
    {
        tongue.DeltaMoveTongue(dHorizontal, dVertical);
    }

    public Vector2 ForwardVector()
    {
        switch (direction)
        {
            case Direction.Right:
                return new Vector2(1, 0);
            case Direction.Left:
                return new Vector2(-1, 0);
        }
        return new Vector2();
    }

    public void Kill()
    {
        state = State.Dead;
    }

    public void EnterSmoochState(bool wasSmooched, Kisser otherSmoocher)
    {
        smoochStart = transform.position;
        // The end point sits 0.5 behind the other head, toward this kisser's side, and 1.5 above
        // it.
        smoochEnd = otherSmoocher.transform.position + new Vector3(ForwardVector().x * -0.5f, 1.5f, 0);
        smoochT = 0f;
        this.wasSmooched = wasSmooched;
        state = State.Smooch;
        return;
    }

    public void UpdateSmooch ()
    {
        // The offset is negated for the right-facing kisser, so either head gets an angle of 0
        // when level with the other and tilts as heights differ.
        var pos = transform.position - GetOtherKisser().transform.position;
        if (direction == Direction.Right)
        {
            pos.x *= -1f;
            pos.y *= -1f;
        }
        transform.eulerAngles = new Vector3(0, 0, Mathf.Atan2(pos.y, pos.x)* Mathf.Rad2Deg);
        // The smoocher eases toward the end point over one second of smoochT, and both kissers
        // switch to Smother once smoochT passes 1. The 5·smoochT drop is added after the position
        // is reassigned, so it does not build up across frames. The smooched head instead sinks 5
        // units per second.
        if (!wasSmooched)
        {
            smoochT += Time.deltaTime * 1.0f;
            transform.position = smoochStart + (smoochEnd - smoochStart) * Easing.EaseOutExpo(0, 1, smoochT);
            if (smoochT > 1f)
            {
                EnterSmotherState();
                GetOtherKisser().EnterSmotherState();
            }
            transform.position += new Vector3(0, -5.0f, 0) * smoochT;
        }
        else
        {
            transform.position += new Vector3(0, -5.0f, 0) * Time.deltaTime;
        }
    }

    public void EnterSmotherState()
    {
        state = State.Smother;
        // MovementTick scales this by 30, so in Smother the head falls 30 units per second.
        velocity = new Vector2(0, -1);
    }

    public void UpdateSmother()
    {
        MovementTick();
    }

    public void EnterWinState()
    {
        this.state = State.Won;

        this.velocity = new Vector2(0, 0);
    }

    public void StartMovement()
    {
        movement_started = true;
    }

    // Update is called once per frame
    void Update ()
    {
        if (Mathf.Abs(transform.position.x) > 50)
        {
            Destroy(gameObject);
            Destroy(GetOtherKisser().gameObject);
        }

        switch (state)
        {
            case State.Avant:
                UpdateAvant();
                break;
            case State.Smooch:
                this.UpdateSmooch();
                break;
            case State.Smother:
                this.UpdateSmother();
                break;

        }
        // Smooch and Smother move the head themselves, so only these states go through
        // MovementTick; before StartMovement they are held still.
        if (state == State.Avant || state == State.Dead || state == State.Won)
        {

            if (movement_started)
            {
                MovementTick();
            }
            else
            {
                velocity = new Vector2();
            }
        }
        UpdateHealth();
    }

    void UpdateHealth()
    {
        if (health < 0)
        {
            velocity = ForwardVector() * -0.3f;
            health = 1f;
        }
        // Regeneration is 1 per second, clamped to 0..1, and skipped on any frame with contact.
        if (!wasHitThisFrame)
        {
            health = Mathf.Clamp(health + Time.deltaTime, 0, 1f);
        }
    }

    void LateUpdate()
    {
        // Head shake decays at 0.4 per second on frames without contact, mirroring the rise in
        // ContinueBeingHit. The flag is cleared here, after Update has read it.
        if (!wasHitThisFrame)
        {
            var shaker = GetHeadShaker();
            shaker.shakiness = Mathf.Clamp(shaker.shakiness - Time.deltaTime * MAX_SHAKINESS * SHAKINESS_SPEED, 0.0f, MAX_SHAKINESS);
        }
        wasHitThisFrame = false;

    }

    void UpdateAvant ()
    {
        if (movement_started)
        {
            // While tongues overlap and the kisser is not retreating, velocity loses 10·deltaTime
            // of itself, about 17% per frame at 1/60 s. Otherwise it gains 0.1 per second toward
            // the other head, and backward motion is also damped by 2·deltaTime.
            if (IsHittingTongue() && !this.IsMovingBackwards())
            {
                velocity = velocity - (velocity * Time.deltaTime * 10);
            }
            else
            {
                velocity += Time.deltaTime * ACCELERATION * ForwardVector();
                if (IsMovingBackwards())
                {
                    velocity = velocity - (velocity * DRAG * Time.deltaTime);
                }
            }
        }
    }

    float SmoochEase(float t, float x1, float x2)
    {
        return Easing.EaseOutCubic(x1, x2, t);
    }

    void EnterAvantState()
    {
        velocity = new Vector2();
        state = State.Avant;
    }

    public void Pull(float dx)
    {
        this.velocity += ForwardVector() * dx;
    }

    void MovementTick()
    {
        var diff = transform.position - GetOtherKisser().transform.position;
        // Approaching means moving toward the other head. Within 14 units the approach loses
        // deltaTime of itself per frame, and at 8.5 units or less it is stopped outright, so the
        // heads never close past that gap by this motion. Moving away or straight down is not
        // limited.
        var approaching = (direction == Direction.Right && velocity.x > 0) || (direction == Direction.Left && velocity.x < 0);
        if (diff.magnitude < SLOW_DISTANCE)
        {
            if (approaching)
            {
                if (diff.magnitude <= MAX_DISTANCE)
                {
                    velocity = new Vector2();
                }
                else
                {
                    velocity -= velocity * Time.deltaTime;
                }
            }
        }
        // Velocity is scaled by 30, so a speed of 0.1 moves the head 3 units per second.
        var vec = new Vector3(velocity.x, velocity.y, 0) * Time.deltaTime * 30;
        transform.position = transform.position + vec;

        // Won accelerates forward at 0.5 per second and Dead backward at the same rate; other
        // states leave velocity unchanged here.
        if (state != State.Won && state != State.Dead)
        {
        }
        else if (state == State.Won)
        {
            velocity += Time.deltaTime * ACCELERATION * 5 * ForwardVector();
        }
        else
        {
            velocity -= Time.deltaTime * ACCELERATION * 5 * ForwardVector();
        }
    }
}
