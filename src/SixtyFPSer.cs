/*
 * Requests a target rate of 60 frames per second when the scene starts.
 */
using UnityEngine;

public class SixtyFPSer : MonoBehaviour {

	void Start () {
        Application.targetFrameRate = 60;	
	}
}
