/*
 * Jitters the object each frame by a random x and y offset of up to shakiness units.
 */
using UnityEngine;

public class Shaker : MonoBehaviour {

    public float shakiness;
    Vector3 offset;

    float GenValue()
    {
        return Random.Range(-shakiness, shakiness);
    }

	void Update () {
        Vector3 newoffset = new Vector3(GenValue(), GenValue(), 0);
        // Removing last frame's offset first keeps the jitter centred on the base position, so it
        // does not drift.
        transform.position -= offset;
        transform.position += newoffset;
        offset = newoffset;
	}
}
