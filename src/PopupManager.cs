/*
 * Routes every popup through one static Instance. ShowDialog spawns a GenericPopup under this
 * manager. ShowContentPage spawns a GenericContentScreen under a parent the caller gives and
 * pushes it onto a page list. IsShowingPage stays true while that list has entries, and Back hides
 * the top page, or the manager itself when there are no pages.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PopupManager : BaseScreen
{
	public static PopupManager							Instance;
	public GenericPopup									popupPrefab;
	public GenericContentScreen							genericContentPrefab;
	private List<GenericContentScreen>					currentContentList;
	public static bool									IsShowingPage;

	public PopupManager()
	{
		// The static Show methods read the prefabs and the page list through this reference.
		Instance = this;
	}
	private void Awake()
	{
		currentContentList = new List<GenericContentScreen>();
	}
	public static void ShowDialog(string header, string message, UnityAction onYes = null, UnityAction onNo = null)
	{
		GenericPopup gp = Instantiate<GenericPopup>(Instance.popupPrefab, Instance.transform, false);
		gp.parentScreen = Instance;
		gp.Set(header, message, onYes, onNo);
	}
	public static void ShowContentPage(GameObject content, Transform parent)
	{
		Debug.Log("!$! PopupManager ShowContentPage ===============" + content.name);
		GenericContentScreen gp = Instantiate<GenericContentScreen>(Instance.genericContentPrefab, parent, false);
		gp.parentScreen = Instance;
		gp.Set(content);
		Instance.currentContentList.Add(gp);
		IsShowingPage = true;
	}

	public void RemoveLastPage()
	{
		if(currentContentList.Count > 0)
		{
			// Removing the only remaining page clears IsShowingPage; this method pops the list but
			// hides nothing.
			if(currentContentList.Count == 1)
				IsShowingPage = false;
			currentContentList.RemoveAt(currentContentList.Count - 1);
		}
	}

	public void PreviousContentPage()
	{
		if(currentContentList.Count > 0)
		{
			if(currentContentList.Count == 1)
				IsShowingPage = false;
			// Hides the top page without popping it; the list shrinks only through RemoveLastPage.
			currentContentList.Last().Hide();
		}
		else
			Hide();
	}

	public override void Back()
	{
		PreviousContentPage();
	}

	public void ShowProcessingError()
	{
		ScreenManager.GetScreen<ProcessingScreen>().ShowError();
	}
	public void ShowProcessing()
	{
		ScreenManager.GetScreen<ProcessingScreen>().ShowProcessing();
	}
}
