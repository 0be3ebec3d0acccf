/*
 * Predicts a projectile's path by stepping position under gravity. It can also raycast between
 * sampled points to cut the path at the first hit on the enemy, ground, checkpoint, enemy bullet
 * or ceiling layers. All working values are static fields shared across calls, and the returned
 * array is a fresh copy of the reused list.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrajectoryPredictor
{
	private static Vector2 gravityAccel;

	private static Vector2 moveStep;

	private static Vector2 dir;

	private static float timestep;

	private static float distance;

	private static int lastRayStep;

	private static int rayCount;

	private static int rayStep;

	private static RaycastHit2D hit;

	private static List<Vector3> results = new List<Vector3>();

	private static int? layerMask = null;

	public static Vector3[] Plot(float gravityScale, Vector2 pos, Vector2 velocity, int steps, bool useRay = true)
	{
		results.Clear();
		// With fixedDeltaTime 0.02, 8 velocity iterations and 50 steps, the step is 0.02 / 8 * 250
		// / 50 = 0.0125.
		timestep = Time.fixedDeltaTime / Physics2D.velocityIterations * 250f / steps;
		gravityAccel = Physics2D.gravity * gravityScale * timestep * timestep;
		moveStep = velocity * timestep;
		if (!layerMask.HasValue)
		{
			layerMask = 1 << LayerMask.NameToLayer("ENEMY") | 1 << LayerMask.NameToLayer("GROUND") | 1 << LayerMask.NameToLayer("CHECKPOINT") | 1 << LayerMask.NameToLayer("ENEMY_BULLET") | 1 << LayerMask.NameToLayer("CEILING");
		}
		results.Add(pos);
		lastRayStep = 0;
		rayCount = 0;
		rayStep = 1;
		for (int i = 1; i < steps; i++)
		{
			moveStep += gravityAccel;
			pos += moveStep;
			// The gap between rays grows by one after each cast, so rays end at steps 1, 3, 6, 10
			// and so on, and the final step always casts.
			if (i - lastRayStep < rayStep && i != steps - 1)
			{
				results.Add(pos);
				continue;
			}
			if (useRay)
			{
				rayStep++;
				dir = (pos - (Vector2)results[lastRayStep]).normalized;
				distance = Vector2.Distance(results[lastRayStep], pos);
				hit = Physics2D.Raycast(results[lastRayStep], dir, distance, layerMask.Value);
				if (hit)
				{
					// On a hit, points after the last ray start are dropped and the hit point ends
					// the path.
					results.RemoveRange(lastRayStep + 1, results.Count - (lastRayStep + 1));
					results.Add(hit.point);
					rayCount++;
					break;
				}
				results.Add(pos);
				rayCount++;
				lastRayStep = i;
			}
			else
			{
				results.Add(pos);
			}
		}
		return results.ToArray();
	}
}
