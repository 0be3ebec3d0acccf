using UnityEngine;

public class Blinking : MonoBehaviour
{
	private SpriteRenderer sr;
	
	public float fadeTime = 1.0f;
	private float fading = -1;
	private float alpha = 1;
	public float minAlpha = 0.2f;
	
	void Awake()
	{
		sr = GetComponent<SpriteRenderer>();
		if(sr == null)
		{
			Debug.LogError("Blinking script not attached to SpriteRenderer");
			GameObject.Destroy(this);
		}
	}
	
	void Update()
	{
		alpha += fadeTime * Time.deltaTime * fading;
		if(alpha < minAlpha || alpha > 1)
			fading *= -1;
		
		Utils.alpha(sr, alpha);
	}
}
