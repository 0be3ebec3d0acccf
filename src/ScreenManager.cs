/*
 * Registers every UI screen listed in the inspector, killing each one at startup, and keeps a
 * stack of active screens whose last entry is the current screen. Screens are found by type
 * through static helpers, or by object name through obsolete ones. Show and hide calls go to the
 * screen itself, while PushScreen and PopScreen maintain the stack and leave HUD screens off it.
 * Back goes to the topmost screen that does not ignore the back button.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ScreenManager : Singleton<ScreenManager>
{
    public UIScreen[] screens;
    public Dictionary<string, UIScreen> screenDictionary;
    public int startUpScreenIndex;
    private List<UIScreen> activeScreens;

    /// <summary>
    /// Returns null when no screen is on the stack.
    /// </summary>
    public UIScreen CurrentScreen
    {
        get
        {
            if (activeScreens.Count > 0)
            {
                return activeScreens.Last();
            }
            return null;
        }
    }

    public override void Awake()
    {
        Debug.Log("!$! ScreenManager Awake ==============================================");
        base.Awake();
        activeScreens = new List<UIScreen>();
        Initialize(screens);
        // Buttons found on this object and its parents are only logged.
        var buttons = GetComponentsInParent<UnityEngine.UI.Button>();
        foreach (var button in buttons) {
            Debug.Log("!$! ScreenManager Awake ======================" + button.name);
        }
        Debug.Log("!$! end ScreenManager Awake ==============================================");
    }
    public void Back()
    {
        if (activeScreens.Count > 0)
        {
            // Searches from the top of the stack and skips screens flagged ignoreBackButton. If
            // every active screen is flagged, nothing happens.
            var currentScreen = activeScreens.LastOrDefault(s => !s.ignoreBackButton);
            if (currentScreen != null) { currentScreen.Back(); }
        }
    }
    private void Initialize(UIScreen[] screenList)
    {
        screenDictionary = new Dictionary<string, UIScreen>();
        foreach (UIScreen us in screenList)
        {
            Debug.Log("!$! ScreenManager Initialize ==================" + us.name);
            // Screens are keyed by GameObject name, so two screens with the same name make
            // Dictionary.Add throw.
            screenDictionary.Add(us.name, us);
            us.Kill();
        }
    }
    [System.Obsolete("Unless you really need to, use GetScreen<T> instead.")]
    public UIScreen GetScreen(string name)
    {
        // An unknown name throws KeyNotFoundException.
        return screenDictionary[name];
    }
    public static T GetScreen<T>() where T : UIScreen
    {
        // Returns the first screen in the inspector array that is a T, subclasses included, so
        // array order decides when several match.
        var screen = Instance.screens.FirstOrDefault(s => s is T);
        return (T)System.Convert.ChangeType(screen, typeof(T));
    }

    [System.Obsolete("Unless you really need to, use HideScreen<T> instead.")]
    private void HideScreen(string name)
    {
        UIScreen us = GetScreen(name);
        us.Hide();
    }
    public static void HideScreen<T>() where T : UIScreen
    {
        var us = GetScreen<T>();
        us.Hide();
    }

    public static void PopScreen(UIScreen screen)
    {
        // Nothing happens when the screen is not on the stack or is a HUD screen.
        if (Instance.activeScreens.Count > 0 && Instance.activeScreens.Contains(screen) && screen.ScreenType != UIScreen.Type.HUD)
        {
            Instance.activeScreens.Remove(screen);
        }
    }

    [System.Obsolete("Unless you really need to, use ShowScreen<T> instead.")]
    public void ShowScreen(string name)
    {
        Debug.Log("!$! ScreenManager ShowScreen name ========================" + name);
        UIScreen us = GetScreen(name);
        us.Show();
    }
    public static void ShowScreen<T>() where T : UIScreen
    {
        Debug.Log("!$! ScreenManager ShowScreen ======================================");
        var us = GetScreen<T>();
        us.Show();
    }

    public static void PushScreen(UIScreen screen)
    {
        Debug.Log("!$! ScreenManager PushScreen ======================================" + screen.ScreenType);
        // A screen already on the stack is neither added twice nor moved to the top, so pushing it
        // again does not make it current.
        if (!Instance.activeScreens.Contains(screen) && screen.ScreenType != UIScreen.Type.HUD)
        {
            Instance.activeScreens.Add(screen);
        }
    }
}
