/*
 * Status screen with two states: ShowProcessing uses text entry 0 and the loading image, ShowError
 * uses entry 1 and a continue button, and both then show the screen.
 */
using UnityEngine;

public class ProcessingScreen : UIScreen
{
    [SerializeField]
    private GameObject          LoadingImage;
    [SerializeField]
    private GameObject          ContinueButtonParent;
    [SerializeField]
    private NGTextReplacer      HeaderReplacer;
    [SerializeField]
    private NGTextReplacer      FooterReplacer;

    
	public void ShowError()
	{
		HeaderReplacer.SwitchEntry(1);
		FooterReplacer.SwitchEntry(1);
		LoadingImage.SetActive(false);
		ContinueButtonParent.SetActive(true);
		Show();
	}

	public void ShowProcessing()
	{
		Debug.Log("!$! ProcessingScreen ShowProcessing ===================================");
		HeaderReplacer.SwitchEntry(0);
		FooterReplacer.SwitchEntry(0);
		LoadingImage.SetActive(true);
		ContinueButtonParent.SetActive(false);
		Show();
	}

	public override void Back()
	{
		// Runs the base Back handling, then always hides this screen.
		base.Back();
		Hide();
	}
}
