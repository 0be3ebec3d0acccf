/*
 * Ties randomly placed, tinted balloons to the player with distance joints, redraws each string
 * every frame and pops balloons with an effect and sound. Create runs on every enable after
 * clearing existing children, and Refresh rebuilds them on demand. Disabling pops every child
 * unless the application is quitting. Pop destroys the newest balloons and removes them from the
 * list that Update walks to draw strings.
 */
using System.Collections.Generic;
using UnityEngine;

public class Balloons : MonoBehaviour
{
	public Transform playerTransform;

	public GameObject balloonPrefab;

	private List<GameObject> balloons;

	/// <summary>
	/// Set by OnApplicationQuit so OnDisable spawns no pop effects or sound during shutdown.
	/// </summary>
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
		foreach (Transform child in base.transform)
		{
			Object.Destroy(child.gameObject);
		}
		Create();
	}

	private void Create()
	{
		foreach (Transform child in base.transform)
		{
			Object.Destroy(child.gameObject);
		}
		balloons = new List<GameObject>();
		for (int i = 0; i < balloonCount; i++)
		{
			// Offset and height ranges scale with the mushroom scale, so at scale 2 heights fall
			// between 6 and 8.
			float offsetX = Random.Range(offsetMin * PersistentSingleton<GameManager>.Instance.Player.MushroomScale, offsetMax * PersistentSingleton<GameManager>.Instance.Player.MushroomScale);
			float height = Random.Range(heightMin * PersistentSingleton<GameManager>.Instance.Player.MushroomScale, heightMax * PersistentSingleton<GameManager>.Instance.Player.MushroomScale);
			// The clamp turns a negative scaleMin into 0; the upper bound matches the range
			// Random.Range already respects.
			float scale = Mathf.Clamp(Random.Range(scaleMin, scaleMax), 0f, scaleMax);
			GameObject balloon = Object.Instantiate(balloonPrefab, new Vector2(playerTransform.position.x + offsetX, playerTransform.position.y + height), playerTransform.rotation, base.transform);
			balloons.Add(balloon);
			DistanceJoint2D joint = balloon.GetComponent<DistanceJoint2D>();
			joint.anchor *= scale;
			// The player end sits at the same horizontal offset on the player's body, while the
			// balloon end shrinks or grows with the balloon's scale.
			joint.connectedAnchor = new Vector2(offsetX, 0f);
			joint.connectedBody = playerTransform.GetComponent<Rigidbody2D>();
			SpriteRenderer spriteRenderer = balloon.GetComponent<SpriteRenderer>();
			// Each later balloon draws one order further back, and its string one order behind its
			// sprite.
			spriteRenderer.sortingOrder -= i;
			LineRenderer lineRenderer = balloon.GetComponent<LineRenderer>();
			lineRenderer.sortingLayerName = spriteRenderer.sortingLayerName;
			lineRenderer.sortingOrder = spriteRenderer.sortingOrder - 1;
			// Any hue, saturation 0 to 0.3 and value 0.5 to 1 give pale tints.
			spriteRenderer.color = Random.ColorHSV(0f, 1f, 0f, 0.3f, 0.5f, 1f);
			balloon.transform.localScale *= scale;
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
			foreach (Transform child in base.transform)
			{
				Object.Instantiate(PersistentSingleton<EffectsManager>.Instance.BalloonPopFx, child.position, child.rotation);
				Object.Destroy(child.gameObject);
			}
			AudioManager.PlaySound(playerTransform.position, "powerup_balloons_pop");
		}
	}

	public void Pop()
	{
		// Pops 75% rounded down, newest first: 3 balloons lose 2, while a single balloon loses
		// none yet the sound still plays.
		for (int toPop = (int)(balloons.Count * 0.75f); toPop > 0; toPop--)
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
			LineRenderer lineRenderer = balloon.GetComponent<LineRenderer>();
			// String ends are the joint anchors offset by the player and balloon positions.
			Vector2 playerAnchor = balloon.GetComponent<DistanceJoint2D>().connectedAnchor + new Vector2(playerTransform.position.x, playerTransform.position.y);
			Vector2 balloonAnchor = balloon.GetComponent<DistanceJoint2D>().anchor + new Vector2(balloon.transform.position.x, balloon.transform.position.y);
			lineRenderer.SetPosition(0, playerAnchor);
			lineRenderer.SetPosition(1, balloonAnchor);
		}
	}
}
