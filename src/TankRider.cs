/*
 * Holds a rider's type, its main rigidbody and a target pointer.
 */
using UnityEngine;

public class TankRider : MonoBehaviour
{
	public enum Type
	{
		DEFAULT,
		PANDA,
		SOON
	}

	public Type riderType;

	public Rigidbody2D mainRigidbody;

	public Transform targetPointerObject;
}
