using UnityEngine;
using TMPro;

public class WorldSpacePopup : MonoBehaviour
{
    public TextMeshPro TextMesh;
	public SpriteRenderer SpriteRenderer;
	private Vector3 pos;
	private float startHeight;	//The height from where the animation starts
	private float yDistance = 4;	//The offset from the animation start height to the end height
	private Color color;
	private float timer;
	
	void OnEnable()
	{
		timer = 0;
	}
	
	public void Initialize(Vector3 position, string text)
	{
		this.transform.position = position;
        this.TextMesh.text = text;
        pos = this.transform.position;	//Save position in the local variable
		startHeight = pos.y;
	}
	
	void Update()
	{
		timer += Time.deltaTime;
		
        //Flying animation
		pos.y = Mathf.SmoothStep(startHeight, startHeight+yDistance, timer);
		this.transform.position = pos;
		
        //Text fading
        color = TextMesh.color;
		color.a = Mathf.Clamp01(Mathf.SmoothStep(2f, 0f, timer));
		if(color.a != TextMesh.color.a)	//Don't call unnecessary and expensive updates
            TextMesh.color = color;

        //Sprite fading
        Utils.alpha(SpriteRenderer, color.a);
		
		if(timer >= 1)
		{
			this.gameObject.SetActive(false);
		}
	}
}
