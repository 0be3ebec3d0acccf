/*
 * Localized, switchable text on a UI Text. Each entry is a text template: tags such as
 * {lbl_key} are looked up in the sheet (locsheet by default) through SheetManager, a whole
 * "@sheet:key" reference is followed, and {0}, {1}... are replaced by the insert values.
 * SwitchEntry picks the template (e.g. 0 = on, 1 = off); with no entries the Text's own first
 * text is the template.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NGTextReplacer : MonoBehaviour
{
	public string sheet = "locsheet";
	public List<string> entries;
	public int currentEntry;

	private Text target;
	private string ownText;
	private string[] insertValues;

	public void SwitchEntry(int index)
	{
		currentEntry = index;
		Refresh();
	}

	public void SetInsertValues(string[] values)
	{
		insertValues = values;
		Refresh();
	}

	private void OnEnable()
	{
		Refresh();
	}

	private void Refresh()
	{
		if (target == null)
		{
			target = GetComponent<Text>();
			if (target == null)
			{
				return;
			}
			ownText = target.text;
		}

		string template = ownText;
		if (entries != null && entries.Count > 0)
		{
			template = entries[Mathf.Clamp(currentEntry, 0, entries.Count - 1)];
		}
		if (string.IsNullOrEmpty(template))
		{
			return;
		}

		string result = SheetManager.Dictionaries.ContainsKey(sheet) ? SheetManager.ReplaceText(template, sheet) : template;
		if (insertValues != null)
		{
			for (int i = 0; i < insertValues.Length; i++)
			{
				result = result.Replace("{" + i + "}", insertValues[i]);
			}
		}
		target.text = result;
	}
}
