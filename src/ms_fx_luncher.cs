/*
 * Collects the child particle systems at Start and turns each into an active, one-shot,
 * play-on-awake emitter. Every press of Z replays all of them.
 */
using UnityEngine;
using System.Collections.Generic;

public class ms_fx_luncher : MonoBehaviour {

    List<ParticleSystem> allFXEmitters;

    void Start () {
        allFXEmitters = new List<ParticleSystem>();
        allFXEmitters.AddRange(GetComponentsInChildren<ParticleSystem>());
        foreach (ParticleSystem fx in allFXEmitters)
        {
            fx.gameObject.SetActive(true);
            ParticleSystem.MainModule fxMain = fx.main;
            // Because looping is off, each Z press gives a single burst.
            fxMain.loop = false;
            fxMain.playOnAwake = true;
        }
    }
	
	void Update () {
        if (Input.GetKeyDown(KeyCode.Z))
        {
            foreach (ParticleSystem fx in allFXEmitters)
            {
                fx.Play();
            }
        }
    }
}
