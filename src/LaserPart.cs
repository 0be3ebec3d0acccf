/*
 * One straight piece of the laser power-up's beam (EffectsManager.LaserLineRenderer): the tank
 * lays one piece per reflection. laserLength is how far the piece reaches; the tank shortens
 * the first piece to what it hit, and the piece gets its full length back once nothing is hit.
 */
using UnityEngine;

public class LaserPart : MonoBehaviour
{
	public float laserLength = 30f;
	[HideInInspector]
	public GameObject refletedFrom;

	private float fullLength;
	private LineRenderer line;

	public void SetPosition(GameObject reflectedFrom, Vector3 from, Vector3 to, float scale)
	{
		KeepFullLength();
		refletedFrom = reflectedFrom;
		if (reflectedFrom == null)
		{
			laserLength = fullLength;
		}
		if (!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}
		if (line == null)
		{
			line = GetComponentInChildren<LineRenderer>();
		}
		transform.position = from;
		transform.localScale = Vector3.one * scale;
		if (line != null)
		{
			line.positionCount = 2;
			line.SetPosition(0, from);
			line.SetPosition(1, to);
		}
	}

	public void Stop()
	{
		KeepFullLength();
		refletedFrom = null;
		laserLength = fullLength;
		if (gameObject.activeSelf)
		{
			gameObject.SetActive(false);
		}
	}

	private void KeepFullLength()
	{
		if (fullLength <= 0)
		{
			fullLength = laserLength;
		}
	}
}
