using UnityEngine;
using UnityEngine.UI;

public class VideoOptionsContent : MonoBehaviour
{
	public NGTextReplacer backgroundText;
	public NGTextReplacer postProcessText;
	public NGTextReplacer filmEffectText;
	public NGTextReplacer visualQualityText;
	
	void OnEnable()
	{
        Debug.Log("!$! VideoOptionsContent OnEnable ==============================================");
        backgroundText.SwitchEntry(GameManager.Instance.settings.BackgroundQuality);
		visualQualityText.SwitchEntry(GameManager.Instance.settings.VisualQuality);
		postProcessText.SwitchEntry(GameManager.Instance.settings.PostProcessQuality);
		filmEffectText.SwitchEntry(GameManager.Instance.settings.FilmEffect);
	}
	
	public void OnButton_BackgroundQuality()
	{
		GameManager.Instance.ChangeBackgroundQuality();
		backgroundText.SwitchEntry(GameManager.Instance.settings.BackgroundQuality);
	}
	
	public void OnButton_VisualQuality()
	{
		GameManager.Instance.ChangeVisualQuality();
		visualQualityText.SwitchEntry(GameManager.Instance.settings.VisualQuality);
	}
	
	public void OnButton_PostProcessQuality()
	{
		GameManager.Instance.ChangePostProcessQuality();
		postProcessText.SwitchEntry(GameManager.Instance.settings.PostProcessQuality);
	}
	
	public void OnButton_FilmEffect()
	{
		GameManager.Instance.ChangeFilmEffect();
		filmEffectText.SwitchEntry(GameManager.Instance.settings.FilmEffect);
	}
}
