// Stand-in for UnityEngine.UI's graphics (Graphic, Image, RawImage, Text): they hold their values; no drawing.
using UnityEngine;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        CanvasRenderer cr;
        float fadeFrom, fadeTo, fadeTime, fadeLength = -1f;
        bool fadeUnscaled;

        public CanvasRenderer canvasRenderer
        {
            get
            {
                if (cr == null) cr = GetComponent<CanvasRenderer>();
                if (cr == null) cr = gameObject.AddComponent<CanvasRenderer>();
                return cr;
            }
        }

        // Fades the CanvasRenderer alpha from its current value; at once when duration <= 0 or inactive.
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            fadeLength = -1f;
            if (duration <= 0f || !isActiveAndEnabled) { canvasRenderer.SetAlpha(alpha); return; }
            fadeFrom = canvasRenderer.GetAlpha(); fadeTo = alpha; fadeTime = 0f; fadeLength = duration; fadeUnscaled = ignoreTimeScale;
        }

        void Update()
        {
            if (fadeLength < 0f) return;
            fadeTime += fadeUnscaled ? Time.unscaledDeltaTime : Time.deltaTime;
            canvasRenderer.SetAlpha(Mathf.Lerp(fadeFrom, fadeTo, fadeTime / fadeLength));
            if (fadeTime >= fadeLength) fadeLength = -1f;
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        float fill = 1f;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    public class RawImage : Graphic
    {
        public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
    }

    public class Text : Graphic
    {
        public string text = "";
    }
}
