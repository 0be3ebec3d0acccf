/*
 * Creates jump, shield, dash and mass particle effects once at start, parenting each under its
 * source object or under this object, then lets gameplay code trigger them through public methods.
 * jump plays a one-shot burst, forcefield toggles the shield object, and dash plays until the
 * coroutine sees horizontal speed fall. Start must run before any trigger, because the triggers
 * use the handles it fills.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class fxControllerTank : MonoBehaviour {

	// Jump
	[Header("Standard Jump")]
	public GameObject jumpFXPrefab;
	public GameObject jumpFXSrc;
	private GameObject jumpFX;
	private ParticleSystem jumpFXController;

	// Forcefield
	[Space(10)]
	[Header("Powerup - ForceField")]
	public GameObject shieldFXPrefab;
	public GameObject shieldFXSrc;
	private GameObject shieldFX;
	private ParticleSystem shieldFXController;

	// Dash
	public GameObject dashFXPrefab;
	public GameObject dashFXSrc;
	private GameObject dashFX;
	private ParticleSystem dashFXController;

	// Mass	
	[Space(10)]
	[Header("Powerup - Mass Effect")]
	public GameObject massFXPrefabCore;
	public GameObject massFXPrefabProjectile;
	public GameObject massFXSrc;
	private GameObject massFX;
	private ParticleSystem massFXController;

	[Space(10)]
	[Header("Powerup - Dash")]
	[Tooltip("Stop emmiting particles when at % speed of it's initial velocity")]
	[Range(0, 1)]
	public float AutoStopDashSpeed = 0.5f;

	// Use this for initialization
	void Start () {

		// Jump
		if(jumpFXSrc == null){
			// A missing source falls back to this object, so every effect always has a parent.
			jumpFXSrc = gameObject;
		}
		jumpFX = Instantiate(jumpFXPrefab, jumpFXSrc.transform.position, Quaternion.identity, jumpFXSrc.transform);
		jumpFX.transform.localPosition = new Vector3(0,0,0);
		jumpFXController = jumpFX.GetComponent<ParticleSystem>();
		var jumpMainController = jumpFXController.main;
		jumpMainController.playOnAwake = false;
		// With loop and playOnAwake off, the effect is a single burst that only jump starts.
		jumpMainController.loop = false;
		
		// Shield
		if(shieldFXSrc == null){
			shieldFXSrc = gameObject;
		}
		shieldFX = Instantiate(shieldFXPrefab, shieldFXSrc.transform.position, Quaternion.identity, shieldFXSrc.transform);
		// The shield starts hidden, and forcefield is its only switch.
		shieldFX.SetActive(false);
		
		// Dash
		if(dashFXSrc == null){
			dashFXSrc = gameObject;
		}
		dashFX = Instantiate(dashFXPrefab, dashFXSrc.transform.position, dashFXSrc.transform.rotation, dashFXSrc.transform);
		dashFX.SetActive(true);
		dashFXController = dashFX.GetComponent<ParticleSystem>();
		var dashMainController = dashFXController.main;
		dashMainController.playOnAwake = false;
		// Stopping right after spawning keeps the dash effect idle until dash is called.
		dashFXController.Stop();
		
		// Mass
		if(massFXSrc == null){
			massFXSrc = gameObject;
		}
		massFX = Instantiate(massFXPrefabCore, massFXSrc.transform.position, massFXSrc.transform.rotation, massFXSrc.transform);		
		massFXController = massFX.GetComponent<ParticleSystem>();
		var massMainController = massFXController.main;
		massMainController.playOnAwake = true;
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void jump(){
		jumpFXController.Play();
	}

	public void forcefield(){
		
		if(shieldFX.activeSelf){
			shieldFX.SetActive(false);
		}else{
			shieldFX.SetActive(true);
		}
	}

	public void dash(){
		dashFXController.Play();
		StartCoroutine(dashTimer());
	}

	/// <summary>
	/// Records horizontal velocity at the start and checks it once per frame until it drops to
	/// AutoStopDashSpeed of that value. For example, a start of 10 with 0.5 stops emission once
	/// velocity.x is 5 or less.
	/// </summary>
	IEnumerator dashTimer(){
		Rigidbody2D parentRB = transform.GetComponentInChildren<Rigidbody2D>();
		float startVelocity = parentRB.velocity.x;
		
		while(Mathf.Abs(parentRB.velocity.x) > Mathf.Abs(startVelocity*AutoStopDashSpeed)){
			yield return new WaitForEndOfFrame();
		}
		dashFXController.Stop();
		yield break;
	}
}
