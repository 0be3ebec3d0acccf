/*
 * Hooks the required Button so that a click opens androidLinkURL with Application.OpenURL.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class LinkButton : MonoBehaviour
{
    [SerializeField]
    private string iOSLinkURL;
    
    [SerializeField]
    private string androidLinkURL;

    private Button button;

    private void Awake() 
    {
        button = GetComponent<Button>();
        // Registered once in Awake; the lambda only forwards to OpenLink.
        button.onClick.AddListener(() => {OpenLink();});
    }

    private void OpenLink()
    {
        Application.OpenURL(androidLinkURL);
    }
}
