using UnityEngine;

/// <summary>
/// Tongue colliders detect the opponent's body by finding this component on the collider they
/// touch.
/// </summary>
public class HitBox : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
