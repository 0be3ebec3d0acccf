/*
 * Holds Inspector references for a project card's name, type, icon, locked and unlocked states and
 * progress bar, plus two fill bounds.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProjectCard : MonoBehaviour
{
	public Text						NameText;
	public Text						TypeText;
	public Image					Icon;
	public GameObject				UnlockedParent;
	public GameObject				LockedParent;
	public GameObject				ProgressParent;
	public Image					ProgressImage;

	public float                    MinFill = 0.095f;
	public float                    MaxFill = 0.91f;
}
