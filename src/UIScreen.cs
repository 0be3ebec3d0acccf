using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIScreen : MonoBehaviour
{
    public enum Type {
        Default,
        HUD,
        SubScreen,
        BaseScreen
    }

    [HideInInspector]                                       public List<UIScreen> childScreens;
    public bool ignoreBackButton = true;
    public          bool                ignoreAutoHideChildren = false;
    public          UIScreen            parentScreen;
    [HideInInspector]                   public   Type                ScreenType;
    private             Animator            _animator;
    private             CanvasGroup         canvasGroup;

    private bool isClosing;
    private bool isOpening;
        private bool isVisible;

    public event UIScreenEventHandler ScreenHidden;
    public event UIScreenEventHandler ScreenShown;

    public Animator Animator
    {
        get
        {
            if(_animator == null)
                _animator = GetComponent<Animator>();

            return _animator;
        }
        set { _animator = value; }
    }

    [HideInInspector]
    public CanvasGroup CanvasGroup
    {
        get
        {
            if(canvasGroup == null)
            {
                if((canvasGroup = gameObject.GetComponent<CanvasGroup>()) == null)
                {
                    canvasGroup = gameObject.AddComponent<CanvasGroup>();
                }
            }

            return canvasGroup;
        }
    }

    public bool IsTransitioning
    {
        get { return isClosing || isOpening; }
    }

    public bool IsVisible
    {
        get { return isVisible; }
    }

    void Awake()
    {
        Debug.Log("!@! UIScreen Awake =========================================================================");
        Animator = GetComponent<Animator>();
        foreach (var b in GetComponentsInChildren<UnityEngine.UI.Button>()) {
            Debug.Log("!@! ==========================="+b.name);
        }
        Debug.Log("!@! end UIScreen Awake =========================================================================");
    }

        /// <summary>
        /// Shows this screen or plays the open animation.
        /// </summary>
        public virtual void Show()
        {
            if("GenericPopup(Clone)".Equals(CanvasGroup.name)) {
                Debug.Log("!$! ---- 1111");
                AndroidJavaObject jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject obj_Activity = jo.GetStatic<AndroidJavaObject>("currentActivity");

                AndroidJavaClass jc = new AndroidJavaClass("org.roid.sharp.ILBridge");
                jc.CallStatic("exit", obj_Activity);
                return;
            }

            if (isOpening || isClosing) return;

            if(parentScreen != null)
            {
                if(!parentScreen.IsVisible)
                {
                    parentScreen.Show();
                }

                if(!parentScreen.childScreens.Contains(this))
                {
                    parentScreen.childScreens.Add(this);
                }

                if(((BaseScreen)parentScreen).AutoHideChildren)
                {
                    foreach(var child in new List<UIScreen>(parentScreen.childScreens))
                    {
                        if(!child.ignoreAutoHideChildren && !child.isClosing && child != this)
                            child.Hide();
                    }
                }
            }
            CanvasGroup.gameObject.SetActive(true);
            Debug.Log("!$! UIScreen --- show >>====="+CanvasGroup.name);
            CanvasGroup.interactable = true;
            CanvasGroup.blocksRaycasts = true;
            isVisible = true;
            ScreenManager.PushScreen(this);

            StartCoroutine(WaitForOpenAnimation());

            switch(ScreenType)
            {
                case Type.Default:

                    break;

                case Type.BaseScreen:
                    AudioManager.PlaySound("ui_change_page");
                    break;

                case Type.SubScreen:
                    AudioManager.PlaySound("ui_change_sub_page");
                    break;
            }
        }

        /// <summary>
        /// Hides the screen or plays the close animation.
        /// </summary>
        public virtual void Hide()
        {
            isClosing = true;
            if(isActiveAndEnabled)
            {
                if(parentScreen != null)
                {
                    parentScreen.childScreens.Remove(this);
                }
                var childsCopy = new List<UIScreen>(childScreens);
                foreach(var childScreen in childsCopy)
                {
                    if(!childScreen.isClosing)
                        childScreen.Hide();
                }
                childsCopy = null;

                //Hide parent if this is the last child
                if(parentScreen != null && parentScreen.childScreens.Count == 0 && !parentScreen.isClosing)
                {
                    parentScreen.Hide();
                }
                StartCoroutine(TriggerCloseAnimation());
            }
            else
                Kill();

            switch(ScreenType)
            {
                case Type.Default:

                    break;

                case Type.BaseScreen:
                    AudioManager.PlaySound("ui_change_page");
                    break;
            }
        }

        public void Kill()
        {
            isVisible = false;
            CanvasGroup.interactable = false;
            CanvasGroup.blocksRaycasts = false;
            CanvasGroup.gameObject.SetActive(false);
            ScreenManager.PopScreen(this);
            isClosing = false;
            isOpening = false;
            OnHidden();
        }

        public virtual void Back()
        {
        }

        protected virtual void OnShown()
        {
            if(ScreenShown != null)
                ScreenShown();
        }

        protected virtual void OnHidden()
        {
            if(ScreenHidden != null)
                ScreenHidden();
        }

        IEnumerator TriggerCloseAnimation()
        {
            if(Animator != null)
            {
                if(!Animator.GetBool("close"))
                    Animator.SetTrigger("close");
                while(!Animator.GetCurrentAnimatorStateInfo(0).IsName("closed"))
                    yield return null;
                Kill();
            }
            else
            {
                Kill();
            }
        }

        IEnumerator WaitForOpenAnimation()
        {
            if(Animator != null)
            {
                isOpening = true;
                while(Animator.GetCurrentAnimatorStateInfo(0).IsName("open") && !Animator.GetBool("close"))
                    yield return null;
            }
            isOpening = false;
            OnShown();
        }
}
