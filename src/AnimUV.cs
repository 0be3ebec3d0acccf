/*
 * Scrolls a material's texture offset in step with the camera's horizontal movement: each frame
 * Update measures MainCamera's x change, scales it, adds it to a running offset and writes the
 * changed axes to the material.
 */
using UnityEngine;

public class AnimUv : MonoBehaviour {

	//declare public variables
	public Vector2	Speed; 
	public Camera	MainCamera; 

	//declare private variables
	private Renderer	animRenderer;
	private Vector3		lastCameraPosition;
	private Vector2		offset = Vector2.zero;

	// awake function
	private void Awake()
	{
		this.animRenderer = gameObject.GetComponent<Renderer> ();
	}

	//update function
	void Update ()
	{
		// Camera x change since last frame, divided by 0.14; e.g. a 0.07 move gives 0.5.
		float deltaX = (MainCamera.transform.position.x - lastCameraPosition.x) / 0.14f;
		lastCameraPosition = MainCamera.transform.position;

		offset.x += deltaX * Speed.x;
		offset.y += deltaX* Speed.y;

		if (deltaX != 0) {
			if (Speed.x != 0) {
				this.animRenderer.material.SetFloat (Shader.PropertyToID ("_OFFSET_X"), this.offset.x); 
			}
			if (Speed.y != 0) {
				this.animRenderer.material.SetFloat (Shader.PropertyToID ("_OFFSET_Y"), this.offset.y); 
			}
		}
	}
}
