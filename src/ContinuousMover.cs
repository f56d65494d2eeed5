using UnityEngine;

/// <summary>
/// Lets a tongue segment be steered to a world position each frame.
/// </summary>
public class ContinuousMover : MonoBehaviour {

    public void ContinuousMove(Vector3 position)
    {
        transform.position = position;
    }
}
