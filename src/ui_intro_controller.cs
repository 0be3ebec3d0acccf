/*
 * Shows the intro only when the game manager is in the INTRO state, and hides the menu screen
 * while it plays; otherwise the object turns itself off at Start. Each frame it sends the skip
 * trigger on a key press before played is set, or whenever the state has left INTRO.
 * uiIntroRunCrossFade marks the intro as played, and uiIntroEnd deactivates it.
 */
using UnityEngine;
public class ui_intro_controller : MonoBehaviour {
    //-IntroAnimationController----------------------------------------------------------------------
    [Header("Control Params")]
    public bool firstRun = false;
    public bool played = false;
    
    [Header("Misc")]
    private Animator IntroAnimationController;
    //-IntroAnimationController----------------------------------------------------------------------

    // Use this for initialization
    void Start () {
        //get controller
        IntroAnimationController = GetComponent<Animator>();

        //check if first run or not
        bool active = PersistentSingleton<GameManager>.Instance.state == GameManager.GameState.INTRO;
        gameObject.SetActive(active);
        if (active == true)
        {
            ScreenManager.HideScreen<MenuScreen>();
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
		// && binds tighter than ||. A key press skips only before played is set, but once the
		// state leaves INTRO, skip is sent every frame.
		if (Input.anyKeyDown && played == false || PersistentSingleton<GameManager>.Instance.state != GameManager.GameState.INTRO)
        {
            IntroAnimationController.SetTrigger("skip");
        }
	}

    //-IntroAnimationController----------------------------------------------------------------------

    //called when intro has done it, used to start the game properly.
    public void uiIntroRunCrossFade()
    {
        played = true;
    }

    //Its finished disable it.
    public void uiIntroEnd()
    {
        gameObject.SetActive(false);
    }

    //-IntroAnimationController----------------------------------------------------------------------
}
