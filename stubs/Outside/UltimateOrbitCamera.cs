// Stand-in for the UltimateOrbitCamera asset (not its code): it only holds the target it would orbit.
using UnityEngine;

public class UltimateOrbitCamera : MonoBehaviour {

	public Transform target;
}
