using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class TransitionManager : PersistentSingleton<TransitionManager>
{
	public GameObject FadeInObject;
	public GameObject FadeOutObject;
	public GameObject CrossFadeObject;

	public Image ScreenFadeImage;
	public float ScreenFadeDelay;

	/// <summary>
	/// This list keeps track of the spawned fade objects so that we can destroy them in case a new scene is loaded before
	/// all of the fade objects are destroyed
	/// </summary>
	private List<GameObject> fadeObjects;

	public override void Awake()
	{
		base.Awake();
	}

    // Use this for initialization
    public void Start()
    {
        fadeObjects = new List<GameObject>();
    }

    public IEnumerator InstantiateWithDelay(GameObject go, float delay, bool fadeScreen)
	{
		//destroy any leftover fade objects first
		foreach (GameObject fadeObject in fadeObjects) {
			Destroy (fadeObject);
		}
		fadeObjects.Clear ();

		yield return new WaitForSeconds (delay);

		fadeObjects.Add(Instantiate (go));

		Color color = ScreenFadeImage.color;

		color.a = 1;
		ScreenFadeImage.color = color;

		if (fadeScreen) {
			ScreenFadeImage.canvasRenderer.SetAlpha (0);

			ScreenFadeImage.CrossFadeAlpha (1,0.5f,true);
		} else {
			ScreenFadeImage.CrossFadeAlpha (0,0.75f,true);
		}
	}

	public void CrossFade(float delay)
	{
        StartCoroutine(InstantiateWithDelay(CrossFadeObject, delay, false));
	}

	public void FadeIn(float delay)
	{
        StartCoroutine(InstantiateWithDelay(FadeInObject, delay, false));
	}

	public void FadeOut(float delay)
	{
        StartCoroutine(InstantiateWithDelay(FadeOutObject, delay, true));
	}
}
