using UnityEngine;

public class RacerController : MonoBehaviour {

	public float maxSteer; // maximum steer, set from the pause menu's slider
}
