/*
 * Starts a wheel's smoke at the first contact point when a 2D collision begins, and stops emission
 * when the collision ends.
 */
using UnityEngine;

public class fxWheelSentry : MonoBehaviour {

	public GameObject fxSource;
	ParticleSystem fx;
	ParticleSystem.EmissionModule fxEmmisionController;

	void Start () {
		fx=fxSource.GetComponent<ParticleSystem>();
		// The module struct still controls the live particle system, so toggling this copy affects
		// the emitter.
		fxEmmisionController = fx.emission;
		fxEmmisionController.enabled = false;
	}
	void OnCollisionEnter2D(Collision2D collision) {
		fx.transform.position = collision.contacts[0].point;
		fxEmmisionController.enabled = true;
		fx.Play();
	}
	void OnCollisionExit2D(){
		fxEmmisionController.enabled = false;
	}
	
}
