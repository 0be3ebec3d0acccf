/*
 * Spawns FXPrefab once at start under FXSource, or under this object if FXSource is unset, and
 * applies the Loop flag to its particle system.
 */
using UnityEngine;

public class fxInstance : MonoBehaviour {

	public GameObject FXPrefab;
	public Transform FXSource;
	public bool Loop;
	ParticleSystem.MainModule FXController;
	ParticleSystem FXInstance;
	
	// Use this for initialization
	void Start () {
		var fxTransform = FXSource != null ? FXSource : this.transform;
		var fx = Instantiate(FXPrefab, fxTransform.position, fxTransform.rotation, fxTransform);
		FXController = fx.GetComponent<ParticleSystem>().main;
		FXController.loop = Loop;		
	}
}
