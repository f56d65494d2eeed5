using UnityEngine;

/// <summary>
/// Plays the right-hand kisser in single player, steering its tongue as a finger would.
/// </summary>
public class AIController : MonoBehaviour {

    /// <summary>
    /// Tongue travel per second, in the units of Kisser.DeltaMoveTongue.
    /// </summary>
    public float reachSpeed = 0.5f;
    public float dodgeSpeed = 1.5f;

    /// <summary>
    /// How far it reaches: past 0.8 a tongue springs back and tugs its kisser forward.
    /// </summary>
    public float reach = 0.8f;

    Kisser kisser;

    void Start () {
        Kisser[] kissers = (Kisser[])FindObjectsOfType(typeof(Kisser));
        foreach(Kisser k in kissers)
        {
            // The kisser facing Left stands on the right, where a second player would steer.
            if(k.direction == Kisser.Direction.Left) kisser = k;
        }
    }

    void Update () {
        if(GameState.gameMode != GameState.GameMode.SinglePlayer || kisser == null) return;

        // Reach for the opponent's face; while the other tongue holds this one, slip away from it,
        // under it or over it.
        float dVertical = 0;
        if(kisser.IsHittingTongue())
        {
            dVertical = (kisser.GetTongue().IsBelowOtherTongue() ? -dodgeSpeed : dodgeSpeed) * Time.deltaTime;
        }
        float dHorizontal = Mathf.Clamp(reach - kisser.GetTongue().GetTargetPosition().x, 0, reachSpeed * Time.deltaTime);
        kisser.DeltaMoveTongue(dHorizontal, dVertical);
    }
}
