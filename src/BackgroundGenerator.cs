/*
 * Builds the background of the current level from its LevelResources: the far layer's material,
 * the layer 1 sprite, the static background objects and, at high background quality, the
 * BackgroundElements spawned ahead of the camera and retired once far behind it. Low quality
 * (settings.BackgroundQuality 0) uses the LQ material and LQ static objects and no elements.
 */
using System.Collections.Generic;
using UnityEngine;

public class BackgroundGenerator : Singleton<BackgroundGenerator>
{
	public Transform cameraTransform;
	public Renderer Layer0;
	public SpriteRenderer Layer1;
	public Transform StaticObjectsParent;

	/// <summary>
	/// Elements are spawned this far ahead of the camera and disabled once they are this far
	/// behind it.
	/// </summary>
	private const float ELEMENT_DISTANCE_FROM_CAMERA = 30;

	private List<GameObject> staticObjects = new List<GameObject>();
	private List<BackgroundElement> elements = new List<BackgroundElement>();
	private List<ObjectPool> elementPools = new List<ObjectPool>();
	private List<float> nextSpawnX = new List<float>();
	private List<GameObject> spawnedElements = new List<GameObject>();

	private void Start()
	{
		Refresh();
	}

	public static void ApplySetttings()
	{
		if (Instance != null)
		{
			Instance.Refresh();
		}
	}

	public void Refresh()
	{
		Clear();
		LevelResources resources = LevelManager.Instance != null ? LevelManager.LevelResources : null;
		if (resources == null)
		{
			return;
		}
		bool highQuality = GameManager.Instance == null || GameManager.Instance.settings == null || GameManager.Instance.settings.BackgroundQuality > 0;

		if (Layer0 != null)
		{
			Layer0.material = highQuality || resources.LQLayer0Material == null ? resources.Layer0Material : resources.LQLayer0Material;
		}
		if (Layer1 != null)
		{
			Layer1.sprite = resources.Layer1Sprite;
			Layer1.transform.localPosition = resources.Layer1LocalPosition;
		}

		Transform parent = StaticObjectsParent != null ? StaticObjectsParent : transform;
		foreach (GameObject prefab in highQuality ? resources.StaticBackgroundObjects : resources.LQStaticBackgroundObjects)
		{
			if (prefab != null)
			{
				staticObjects.Add(Instantiate(prefab, parent));
			}
		}

		if (!highQuality || resources.BackgroundElements == null)
		{
			return;
		}
		foreach (BackgroundElement element in resources.BackgroundElements)
		{
			if (element != null)
			{
				elements.Add(element);
				elementPools.Add(new ObjectPool(element.gameObject, transform, 3, true));
				nextSpawnX.Add(CameraX() - ELEMENT_DISTANCE_FROM_CAMERA);
			}
		}
	}

	private void Update()
	{
		if (elementPools.Count == 0)
		{
			return;
		}
		float cameraX = CameraX();
		for (int i = 0; i < elementPools.Count; i++)
		{
			while (nextSpawnX[i] < cameraX + ELEMENT_DISTANCE_FROM_CAMERA)
			{
				Vector3 position = new Vector3(nextSpawnX[i], transform.position.y + elements[i].YPosition.Random, transform.position.z);
				spawnedElements.Add(elementPools[i].Spawn(position));
				nextSpawnX[i] += elements[i].DistanceBetween.Random + 0.1f;
			}
		}
		for (int i = spawnedElements.Count - 1; i >= 0; i--)
		{
			if (spawnedElements[i] == null || spawnedElements[i].transform.position.x < cameraX - ELEMENT_DISTANCE_FROM_CAMERA)
			{
				if (spawnedElements[i] != null)
				{
					spawnedElements[i].SetActive(false);
				}
				spawnedElements.RemoveAt(i);
			}
		}
	}

	private float CameraX()
	{
		if (cameraTransform == null && CameraScript.Instance != null)
		{
			cameraTransform = CameraScript.Instance.transform;
		}
		return cameraTransform != null ? cameraTransform.position.x : transform.position.x;
	}

	private void Clear()
	{
		foreach (GameObject staticObject in staticObjects)
		{
			Destroy(staticObject);
		}
		foreach (ObjectPool pool in elementPools)
		{
			pool.Destroy();
		}
		staticObjects.Clear();
		elements.Clear();
		elementPools.Clear();
		nextSpawnX.Clear();
		spawnedElements.Clear();
	}
}
