/*
 * Rolls a set of digit images like a mechanical counter by shifting each RawImage's UV y offset
 * from count on every FixedUpdate. Awake copies the starting UV rects, and only changed rects are
 * written back.
 */
using UnityEngine;
using UnityEngine.UI;

public class OldschoolCounter : MonoBehaviour
{
    public float count;
    public RawImage[] rawImages;
    private Rect[] uvRects;

    #region Unity
    private void Awake()
    {
        GetRekt();
    }
    #endregion

    #region Private functions
    private void GetRekt()
    {
        uvRects = new Rect[rawImages.Length];

        for (int i = 0; i < rawImages.Length; i++)
        {
            uvRects[i] = rawImages[i].uvRect;
        }

    }

    private void UpdateRect()
    {
        float countLower = 0;
        float offset = 0f;
        for(int i = 0; i < rawImages.Length; i++)
        {
            //Least significant digit (easy case)
            if(i == 0)
            {
                uvRects[i].y = count / Mathf.Pow(10, i+1);
            }
            //Sandwiched between smaller and greater digits
            else if (countLower > 0.9f && countLower < 1)
            {
                offset = uvRects[i-1].y % 1f;
                // When the lower digit's scaled value is between 0.9 and 1, this digit rolls along
                // with it. For a count of 19.5, digit 0 gets 1.95, so digit 1 gets 0.1 plus 0.05 =
                // 0.15, half way to its next step.
                uvRects[i].y = ((int)(count / Mathf.Pow(10, i+1) * 10) / 10f) + (offset -0.9f);
            }
			//Most significant digit
            else
            {
                uvRects[i].y = ((int)(count / Mathf.Pow(10, i + 1) * 10) / 10f);
            }

            countLower = (count / Mathf.Pow(10, i + 1)) % 1f;

            if(rawImages[i].uvRect.y != uvRects[i].y)
            {
                rawImages[i].uvRect = uvRects[i];
            }
        }
    }
    #endregion

    #region Unity
    private void FixedUpdate()
    {
        UpdateRect();
    }
    #endregion


}
