/*
 * Drives all child hinge motors at one speed that ramps toward targetSpeed each physics step, and
 * removes the object once it falls below y = -20.
 */
using System.Collections.Generic;
using UnityEngine;

public class UpgradeShop : MonoBehaviour
{
	private List<HingeJoint2D> wheels;

	private float currentSpeed;

	public float targetSpeed = 800f;

	public float acceleration = 20f;

	private void Awake()
	{
		wheels = new List<HingeJoint2D>(GetComponentsInChildren<HingeJoint2D>());
		GetComponent<Rigidbody2D>().centerOfMass = new Vector2(0.1f, -1f);
	}

	private void FixedUpdate()
	{
		if (currentSpeed < targetSpeed)
		{
			// Rises by acceleration per step, capped at the target: from 0 to 800 at 20 per step
			// takes 40 steps.
			if (currentSpeed + acceleration > targetSpeed)
			{
				currentSpeed = targetSpeed;
			}
			else
			{
				currentSpeed += acceleration;
			}
		}
		else if (currentSpeed > targetSpeed)
		{
			// Above the target the speed decays by 10% per step, so after Stop it goes 800, 720,
			// 648 and on toward 0.
			currentSpeed *= 0.9f;
		}
		// JointMotor2D is a struct, so the edited copy has to be assigned back to each wheel.
		JointMotor2D motor = wheels[0].motor;
		motor.motorSpeed = currentSpeed;
		foreach (HingeJoint2D wheel in wheels)
		{
			wheel.motor = motor;
		}
		if (base.transform.position.y < -20f)
		{
			Object.Destroy(base.gameObject);
		}
	}

	public void Stop()
	{
		targetSpeed = 0f;
		GetComponent<DistanceJoint2D>().enabled = false;
	}
}
