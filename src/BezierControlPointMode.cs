/*
 * Control point modes for Bezier paths: free, aligned or mirrored.
 */
using UnityEngine;

public enum BezierControlPointMode {
	Free,
	Aligned,
	Mirrored
}
