/*
 * Plays the intro splash when the game starts in the INTRO state and hands over to the menu when
 * it finishes. Two animation events drive the hand-over: uiIntroRunCrossFade spawns the crossfade
 * effect and marks the intro as played, and uiIntroEnd switches the game to MENU, re-enables the
 * player and shows the menu screen. Until Played is set, Update can trigger the animator's skip.
 */
using UnityEngine;
using UnityEngine.UI;

public class IntroScreen : UIScreen
{
    [Header("Control Params")]
    public bool Played;
    public float Duration = 10f;
    public float TimeBeforeSkip = 3f;

    [Header("Misc")]
    private Animator IntroAnimationController;
    
    private float introTimestamp;
    private bool skipTriggered;
    private bool introEnded;

    private void Start()
    {
        IntroAnimationController = this.GetComponent<Animator>();
        // Outside INTRO the object just switches itself off.
        bool isIntro = PersistentSingleton<GameManager>.Instance.state == GameManager.GameState.INTRO;

        gameObject.SetActive(isIntro);

        if (isIntro) {
            introTimestamp = Time.time;
            AudioManager.PlaySound("brivilia_intro_splash", false);
            ScreenManager.HideScreen<MenuScreen>();
        }
    }

    private void Update() 
    {
        introEnded = IntroAnimationController.GetCurrentAnimatorStateInfo(0).loop;
        // Skip needs more than TimeBeforeSkip seconds since start, a key press this frame and the
        // crossfade not yet played; on a first run the animation must also have reached a looping
        // state.
        skipTriggered = Time.time > introTimestamp + TimeBeforeSkip && Input.anyKeyDown && !Played && (!PersistentSingleton<GameManager>.Instance.isFirstRun || introEnded);
        // Leaving INTRO by other means before the crossfade forces the skip too.
        if (skipTriggered || (PersistentSingleton<GameManager>.Instance.state != GameManager.GameState.INTRO && !Played))
        {
            IntroAnimationController.SetTrigger("skip");
        }
    }

    // Animation Event
    public void uiIntroRunCrossFade()
    {
        Instantiate<GameObject>(PersistentSingleton<EffectsManager>.Instance.CrossfadeFx);
        Played = true;
    }

    // Animation Event
    public void uiIntroEnd()
    {
        if (PersistentSingleton<GameManager>.Instance.state != GameManager.GameState.INTRO)
        {
            return;
        }

        Hide();
        
        gameObject.SetActive(false);
        PersistentSingleton<GameManager>.Instance.state = GameManager.GameState.MENU;
        PersistentSingleton<GameManager>.Instance.Player.DisableFunctions(false);
        ScreenManager.ShowScreen<MenuScreen>();
    }

    private void LoginPromptYes()
    {
        PersistentSingleton<SocialManager>.Instance.LogIn();
        PersistentSingleton<GameManager>.Instance.Player.DisableFunctions(false);
        ScreenManager.ShowScreen<MenuScreen>();
    }

    private void LoginPromptNo()
    {
        PersistentSingleton<GameManager>.Instance.Player.DisableFunctions(false);
        ScreenManager.ShowScreen<MenuScreen>();
        PersistentSingleton<PlayerData>.Instance.SocialStatus = SocialStatus.Declined;
    }
}
