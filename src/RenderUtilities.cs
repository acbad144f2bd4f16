/*
 * Static helpers that show, hide, set or tween the opacity of a GameObject and, recursively, all
 * of its descendants. Each node is handled by the first matching component in a fixed order:
 * SpriteRenderer, then any other Renderer (alpha methods only), then Image, then Text, and for
 * Enable only, Button. When an Image has an alphaController, the alpha passed in is multiplied by
 * its originalAlpha, so the value acts as a fraction of the designed opacity. Fading uses
 * DOTween's DOFade extensions.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class RenderUtilities
{
    public static void Enable(GameObject parent, bool enable)
    {
        SpriteRenderer sr = parent.GetComponent<SpriteRenderer>();
        if (sr != null) {
            // A sprite is hidden by disabling only its renderer, so its other components keep
            // running. UI nodes instead deactivate their whole GameObject.
            sr.enabled = enable;
        } else {
            Image i = parent.GetComponent<Image>();
            if (i != null) {
                i.gameObject.SetActive(enable);
            } else {
                Text t = parent.GetComponent<Text>();
                if (t != null) {
                    t.gameObject.SetActive(enable);
                } else
                {
                    Button b = parent.GetComponent<Button>();
                    if (b != null)
                    {
                        b.gameObject.SetActive(enable);
                    }
                }
            }

        }

        // Children are visited even when their parent was deactivated, so every nested object gets
        // the same flag. Nodes with none of the listed components are skipped, but their children
        // are still visited.
        foreach (Transform child in parent.transform)
        {
            Enable(child.gameObject, enable);
        }
    }

    public static void SetAlpha(GameObject parent, float a)
    {
        SpriteRenderer sr = parent.GetComponent<SpriteRenderer>();
        if (sr != null)
        {
            sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, a);
        } else
        {
            Renderer r = parent.GetComponent<Renderer>();
            if (r != null)
            {
                // Materials without a _Color property are left unchanged. Reading r.material gives
                // this renderer its own material instance.
                if (r.material.HasProperty("_Color"))
                {
                    r.material.color = new Color(r.material.color.r, r.material.color.g, r.material.color.b, a);
                }
            }
            else
            {
                Image i = parent.GetComponent<Image>();
                if (i != null) {
                    alphaController controller = i.GetComponent<alphaController>();
                    if (controller != null) {
                        // For example, a=0.5 with originalAlpha 0.8 gives 0.4, so passing 1
                        // restores the designed alpha rather than full opacity.
                        i.color = new Color(i.color.r, i.color.g, i.color.b, a * controller.originalAlpha);
                    } else {
                        i.color = new Color(i.color.r, i.color.g, i.color.b, a);
                    }
                }
                else
                {
                    Text t = parent.GetComponent<Text>();
                    if (t != null)
                    {
                        t.color = new Color(t.color.r, t.color.g, t.color.b, a);
                    }
                }
            }
        }

        foreach (Transform child in parent.transform)
        {
            SetAlpha(child.gameObject, a);
        }
    }

    /// <summary>
    /// A tween is started on every matching node during this one call, so all of them fade over the
    /// same duration.
    /// </summary>
    public static void TweenAlpha(GameObject parent, float to, float duration)
    {
        SpriteRenderer sr = parent.GetComponent<SpriteRenderer>();
        if (sr != null)
        {
            sr.DOFade(to, duration);
        } else
        {
            Renderer r = parent.GetComponent<Renderer>();
            if (r != null)
            {
                if (r.material.HasProperty("_Color"))
                {
                    r.material.DOFade(to, duration);
                }
            } else
            {
                Image i = parent.GetComponent<Image>();
                if (i != null)
                {
                    alphaController controller = i.GetComponent<alphaController>();
                    if (controller != null)
                    {
                        // Only the target is scaled: to=1 with originalAlpha 0.6 fades toward 0.6
                        // from whatever the current alpha is.
                        i.DOFade(to * controller.originalAlpha, duration);
                    } else
                    {
                        i.DOFade(to, duration);
                    }
                } else
                {
                    Text t = parent.GetComponent<Text>();
                    if (t != null)
                    {
                        t.DOFade(to, duration);
                    }
                }
            }
        }

        foreach (Transform child in parent.transform)
        {
            TweenAlpha(child.gameObject, to, duration);
        }
    }
}
