using System.Collections.Generic;
using UnityEngine;

public class PlatformSpecificDestroy : MonoBehaviour
{
    enum Platform
    {
        Standalone,
        Android,
        iOS,
        Switch
    }
    [SerializeField]
    private List<Platform> selectedPlatforms;
    [SerializeField]
    private bool applyOnlyToAllOtherPlatforms;
    [SerializeField]
    private bool disableWithoutDestroying;



    private void Awake()
    {
        Apply();
    }

    private void OnEnable()
    {
        Apply();
    }


    private void Apply()
    {
        bool apply = false;
        var platformToCheck = Platform.Standalone;
#if UNITY_ANDROID
    platformToCheck = Platform.Android;
#elif UNITY_IOS
    platformToCheck = Platform.iOS;
#elif UNITY_SWITCH
    platformToCheck = Platform.Switch;
#endif

        if (applyOnlyToAllOtherPlatforms)
        {
            apply = !selectedPlatforms.Contains(platformToCheck);
        }
        else
        {
            apply = selectedPlatforms.Contains(platformToCheck);
        }
        if (apply)
        {
            if (disableWithoutDestroying)
            {
                gameObject.SetActive(false);
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }
}
