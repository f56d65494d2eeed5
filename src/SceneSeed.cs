/*
 * Draws a random non-negative seed at startup into a static field that HeadSplitter reads to
 * choose its layering.
 */
using UnityEngine;

public class SceneSeed : MonoBehaviour {
    public static int seed;

	void Start () {
        seed = Random.Range(0, int.MaxValue);
	}
}
