using UnityEngine;
using UnityEngine.UI;

//Sets the alpha of child images depending on the progress value.

public class MultiObjectProgress : MonoBehaviour
{
	[Range(0,1)]
	public float Progress;
	float lastProgress;
	float currentLast;

	Image[] images;
	public bool reverseDirection;

	void Awake()
	{
		images = GetComponentsInChildren<Image>();

		currentLast = -1;
		UpdateProgress(true);
	}

	void OnValidate()
	{
		images = GetComponentsInChildren<Image>();
		currentLast = -1;
		UpdateProgress(false);
	}

	public void SetProgress(float value)
	{
		Progress = value;
		UpdateProgress();
	}

	private void UpdateProgress(bool force = false)
	{
		if(lastProgress != this.Progress || force)
		{
			float progress = this.Progress;
			if(reverseDirection)
				progress = 1f - this.Progress;

			if(images == null) images = GetComponentsInChildren<Image>();

			float current = Mathf.Lerp(-0.001f, (float)(images.Length-1), progress);
			if(current != currentLast)
			{							
				Color col = Color.white;
				Color colinactive = new Color(1, 1, 1, 0.2f);
				
				for(int i = 0; i < images.Length; i++)
				{
					if(!reverseDirection)
					{
                        images[i].color = i <= current ? col : colinactive;
					}
					else
					{
                        images[i].color = i >= current ? col : colinactive;
					}
				}

				currentLast = current;
			}	
			lastProgress = this.Progress; 
		}
    }

    public GameObject GetCurrentObject()
    {
        return images[Mathf.Clamp((int)currentLast, 0, images.Length - 1)].gameObject;
    }
}
