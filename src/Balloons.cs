using System.Collections.Generic;
using UnityEngine;

public class Balloons : MonoBehaviour
{
	public Transform playerTransform;

	public GameObject balloonPrefab;

	private List<GameObject> balloons;

	private bool isApplicationQuitting;

	public int balloonCount = 3;

	public float heightMin = 3f;

	public float heightMax = 4f;

	public float offsetMin = -1.5f;

	public float offsetMax = 0.7f;

	public float scaleMin = 0.6f;

	public float scaleMax = 1.2f;

	private void Start()
	{
	}

	public void Refresh()
	{
		foreach (Transform item in base.transform)
		{
			Object.Destroy(item.gameObject);
		}
		Create();
	}

	private void Create()
	{
		int num = 0;
		foreach (Transform item in base.transform)
		{
			Object.Destroy(item.gameObject);
		}
		balloons = new List<GameObject>();
		float d = 0f;
		float num2 = 0f;
		float num3 = 0f;
		for (int i = 0; i < balloonCount; i++)
		{
			d = Random.Range(offsetMin * PersistentSingleton<GameManager>.Instance.Player.MushroomScale, offsetMax * PersistentSingleton<GameManager>.Instance.Player.MushroomScale);
			num2 = Random.Range(heightMin * PersistentSingleton<GameManager>.Instance.Player.MushroomScale, heightMax * PersistentSingleton<GameManager>.Instance.Player.MushroomScale);
			num3 = Mathf.Clamp(Random.Range(scaleMin, scaleMax), 0f, scaleMax);
			GameObject gameObject = Object.Instantiate(balloonPrefab, new Vector2(playerTransform.position.x + d, playerTransform.position.y + num2), playerTransform.rotation, base.transform);
			balloons.Add(gameObject);
			DistanceJoint2D component = gameObject.GetComponent<DistanceJoint2D>();
			component.anchor *= num3;
			component.connectedAnchor = new Vector2(d, 0f);
			component.connectedBody = playerTransform.GetComponent<Rigidbody2D>();
			SpriteRenderer component2 = gameObject.GetComponent<SpriteRenderer>();
			component2.sortingOrder -= num;
			LineRenderer component3 = gameObject.GetComponent<LineRenderer>();
			component3.sortingLayerName = gameObject.GetComponent<SpriteRenderer>().sortingLayerName;
			component3.sortingOrder = gameObject.GetComponent<SpriteRenderer>().sortingOrder - 1;
			num++;
			gameObject.GetComponent<SpriteRenderer>().color = Random.ColorHSV(0f, 1f, 0f, 0.3f, 0.5f, 1f);
			gameObject.transform.localScale *= num3;
		}
	}

	private void OnEnable()
	{
		Create();
	}

	private void OnApplicationQuit()
	{
		isApplicationQuitting = true;
	}

	private void OnDisable()
	{
		if (!isApplicationQuitting)
		{
			foreach (Transform item in base.transform)
			{
				Object.Instantiate(PersistentSingleton<EffectsManager>.Instance.BalloonPopFx, item.position, item.rotation);
				Object.Destroy(item.gameObject);
			}
			AudioManager.PlaySound(playerTransform.position, "powerup_balloons_pop");
		}
	}

	public void Pop()
	{
		for (int num = (int)((float)balloons.Count * 0.75f); num > 0; num--)
		{
			Object.Instantiate(PersistentSingleton<EffectsManager>.Instance.BalloonPopFx, Utils.Last(balloons).transform.position, Utils.Last(balloons).transform.rotation);
			Object.Destroy(Utils.Last(balloons));
			balloons.RemoveAt(balloons.Count - 1);
		}
		AudioManager.PlaySound(playerTransform.position, "powerup_balloons_pop");
	}

	private void Update()
	{
		foreach (GameObject balloon in balloons)
		{
			LineRenderer component = balloon.GetComponent<LineRenderer>();
			Vector2 position = balloon.GetComponent<DistanceJoint2D>().connectedAnchor + new Vector2(playerTransform.position.x, playerTransform.position.y);
			Vector2 position2 = balloon.GetComponent<DistanceJoint2D>().anchor + new Vector2(balloon.transform.position.x, balloon.transform.position.y);
			component.SetPosition(0, position);
			component.SetPosition(1, position2);
		}
	}
}
