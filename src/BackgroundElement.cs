using UnityEngine;

/// <summary>
/// A moving background decoration (LevelResources.BackgroundElements), spawned along the level by
/// the BackgroundGenerator at a random height, distance, rotation and scale.
/// </summary>
public class BackgroundElement : MonoBehaviour
{
	public MinMax YPosition;
	public MinMax Rotation;
	public MinMax DistanceBetween;
	public MinMax Scale = new MinMax { Min = 1, Max = 1 };
	Vector3 originalScale = Vector3.one;

	void Awake()
	{
		originalScale = transform.localScale;
	}

	void OnEnable()
	{
		transform.localScale = originalScale * Scale.Random;
		gameObject.transform.rotation = Quaternion.Euler(0f, 0f, Rotation.Random);
	}
}
