/*
 * On B, aims the attached particle system and plays it. The start rotation comes from
 * parentController's Z angle plus a random offset within degOffset.
 */
using UnityEngine;

public class temp_ms_slash_fx : MonoBehaviour {


    public Transform parentController;
    public Vector2 degOffset;

    ParticleSystem slashFX;
    ParticleSystem.MainModule slashFXMain;
    ParticleSystem.RotationOverLifetimeModule slashFXRotation;

    // Use this for initialization
    void Start () {
        slashFX = GetComponent<ParticleSystem>();
        slashFXMain = slashFX.main;
        slashFXRotation = slashFX.rotationOverLifetime;


    }
	
	// Update is called once per frame
	void Update () {



        if (Input.GetKeyDown(KeyCode.B))
        {
            // Example: a Z angle of 90 plus an offset of 5 gives -95 degrees, about -1.658
            // radians.
            slashFXMain.startRotation = -(parentController.rotation.eulerAngles.z + Random.Range(degOffset.x,degOffset.y)) * Mathf.Deg2Rad;
            slashFX.Play();
        }


    }
}
