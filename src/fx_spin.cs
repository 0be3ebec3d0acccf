/*
 * Spins the object spinSpeed degrees per second around spinAxis, pivoting at its position plus
 * AxisOffset.
 */
using UnityEngine;

public class fx_spin : MonoBehaviour {

	public Vector3 spinAxis = Vector3.zero;
	public Vector3 AxisOffset = Vector3.zero;
	public float spinSpeed = 1;

	// Update is called once per frame
	void Update () {
		transform.RotateAround(transform.position+AxisOffset, spinAxis, Time.deltaTime*spinSpeed);
	}
}
