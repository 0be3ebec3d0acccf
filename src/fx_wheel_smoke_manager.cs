/*
 * At start, attaches an fxWheelSentry to every wheel and gives each one its own smoke instance,
 * parented to the wheel's parent.
 */
using UnityEngine;

public class fx_wheel_smoke_manager : MonoBehaviour {

	public GameObject smokeFx;
	public GameObject[] Wheels;

	// Use this for initialization
	void Start () {
		for (int i=0;i<Wheels.Length;i++){
			fxWheelSentry WheelSentry = Wheels[i].AddComponent<fxWheelSentry>();
			WheelSentry.fxSource = Instantiate(smokeFx, Vector3.zero, Quaternion.identity, Wheels[i].transform.parent);
		}
	}
	
}
