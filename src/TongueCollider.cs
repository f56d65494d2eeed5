/*
 * Sits on a tongue segment and turns 2D trigger events into Kisser calls. Entering the other
 * kisser's hitbox attempts a hit, staying in it deals continuing damage each physics step, and
 * leaving it clears the hitting and being-hit flags. Entering or leaving a segment of the other
 * tongue adjusts this kisser's overlap count.
 */
using UnityEngine;


public class TongueCollider : MonoBehaviour
{
    public Tongue tongue;
    public Kisser kisser;

    /// <summary>
    /// Uses the assigned field when set, otherwise the first Tongue on this object or its parents;
    /// GetKisser does the same for Kisser.
    /// </summary>
    Tongue GetTongue()
    {
        if (tongue != null)
        {
            return tongue;
        }
        return gameObject.GetComponentsInParent<Tongue>()[0];
    }

    Kisser GetKisser()
    {
        if (kisser != null)
        {
            return kisser;
        }
        return gameObject.GetComponentsInParent<Kisser>()[0];
    }

    /// <summary>
    /// True only when the other collider is a tongue segment belonging to a different kisser,
    /// compared by instance ID.
    /// </summary>
    bool IsCollisionFromOtherKisser(Collider2D collision)
    {
        var tongueCollider = collision.gameObject.GetComponent<TongueCollider>();
        if (tongueCollider != null)
        {
            var kisser = tongueCollider.GetKisser();
            if (kisser.GetInstanceID() != GetKisser().GetInstanceID())
            {
                return true;
            }
        }
        return false;
    }

    Kisser GetCollisionKisser(Collider2D collision)
    {
        var tongueCollider = collision.gameObject.GetComponent<TongueCollider>();
        if (tongueCollider != null)
        {
            return tongueCollider.GetKisser();
        }
        return null;
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.GetComponent<HitBox>() != null)
        {
            var kisser = collision.gameObject.GetComponentInParent<Kisser>();
            if (kisser != GetKisser())
            {
                GetKisser().HitKisser(kisser);
            }
        }

        var tongueCollider = collision.gameObject.GetComponent<TongueCollider>();
        if (tongueCollider != null)
        {
            var tongue = tongueCollider.GetTongue();
            // Each segment of the other tongue entering this segment counts once, so the count
            // tracks overlapping pairs seen from this side; the exit handler undoes it.
            if (tongue.GetInstanceID() != GetTongue().GetInstanceID())
            {
				GetKisser().AddTongueHit(tongue);
				GetKisser().HitTongue(tongue);
            }
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        var tongueCollider = collision.gameObject.GetComponent<TongueCollider>();
        if (tongueCollider != null)
        {
            var tongue = tongueCollider.GetTongue();
            if (tongue.GetInstanceID() != GetTongue().GetInstanceID())
            {
                GetKisser().RemoveTongueHit();
                GetKisser().HitTongue(tongue);
            }
        }
        if (collision.gameObject.GetComponent<HitBox>() != null)
        {
            var kisser = collision.gameObject.GetComponentInParent<Kisser>();
            if (kisser != GetKisser())
            {
                GetKisser().CeaseHittingOther(kisser);
				kisser.CeaseBeingHit(GetKisser());
            }
        }
    }

    /// <summary>
    /// Called each physics step while overlapping; the once-per-frame guard in
    /// ContinueHittingKisser limits damage when several segments touch the hitbox.
    /// </summary>
    void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.GetComponent<HitBox>() != null)
        {
            var kisser = collision.gameObject.GetComponentInParent<Kisser>();
            if (kisser != GetKisser())
            {
				GetKisser().ContinueHittingKisser(kisser);
            }
        }
    }
}
