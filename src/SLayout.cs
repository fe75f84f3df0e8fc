/*
 * Stand-in for the SLayout UI library's SLayout (not available here).
 * Lays out and animates a UI element. position is the RectTransform's anchored position, width and
 * height its size, scale its uniform local scale and color the Graphic's color (a plain value when
 * there is no Graphic). Writes made inside the delegate given to Animate are tweened from the old
 * values to the new ones over the duration, after the delay and along the curve if one is given;
 * done is called at the end. A duration of 0 applies the writes at once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class SLayout : MonoBehaviour
{
    private SLayoutFloatProperty _x, _y, _width, _height, _scale;
    private SLayoutColorProperty _color;
    private Color _plainColor = Color.white;

    private RectTransform rectTransform
    {
        get { return (RectTransform)transform; }
    }

    public float x
    {
        get { return Props()._x.value; }
        set { Props()._x.value = value; }
    }

    public float y
    {
        get { return Props()._y.value; }
        set { Props()._y.value = value; }
    }

    public Vector2 position
    {
        get { return new Vector2(x, y); }
        set
        {
            x = value.x;
            y = value.y;
        }
    }

    public float width
    {
        get { return Props()._width.value; }
        set { Props()._width.value = value; }
    }

    public float height
    {
        get { return Props()._height.value; }
        set { Props()._height.value = value; }
    }

    public float scale
    {
        get { return Props()._scale.value; }
        set { Props()._scale.value = value; }
    }

    public Color color
    {
        get { return Props()._color.value; }
        set { Props()._color.value = value; }
    }

    public bool isAnimating
    {
        get { return SLayoutAnimation.IsAnimating(this); }
    }

    public void CancelAnimations()
    {
        SLayoutAnimation.Cancel(this);
    }

    public void Animate(float duration, Action animAction)
    {
        Animate(duration, 0f, null, animAction, null);
    }

    public void Animate(float duration, Action animAction, Action completeAction)
    {
        Animate(duration, 0f, null, animAction, completeAction);
    }

    public void Animate(float duration, float delay, Action animAction, Action completeAction)
    {
        Animate(duration, delay, null, animAction, completeAction);
    }

    public void Animate(float duration, float delay, AnimationCurve customCurve, Action animAction, Action completeAction = null)
    {
        SLayoutAnimation.Run(this, duration, delay, customCurve, animAction, null, completeAction);
    }

    public void AnimateCustom(float duration, Action<float> customAnim, Action completeAction)
    {
        SLayoutAnimation.Run(this, duration, 0f, null, null, customAnim, completeAction);
    }

    private SLayout Props()
    {
        if (_x != null)
            return this;

        _x = new SLayoutFloatProperty
        {
            getter = () => rectTransform.anchoredPosition.x,
            setter = v => rectTransform.anchoredPosition = new Vector2(v, rectTransform.anchoredPosition.y)
        };
        _y = new SLayoutFloatProperty
        {
            getter = () => rectTransform.anchoredPosition.y,
            setter = v => rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, v)
        };
        _width = new SLayoutFloatProperty
        {
            getter = () => rectTransform.sizeDelta.x,
            setter = v => rectTransform.sizeDelta = new Vector2(v, rectTransform.sizeDelta.y)
        };
        _height = new SLayoutFloatProperty
        {
            getter = () => rectTransform.sizeDelta.y,
            setter = v => rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, v)
        };
        _scale = new SLayoutFloatProperty
        {
            getter = () => transform.localScale.x,
            setter = v => transform.localScale = new Vector3(v, v, v)
        };
        _color = new SLayoutColorProperty
        {
            getter = () =>
            {
                Graphic graphic = GetComponent<Graphic>();
                return graphic != null ? graphic.color : _plainColor;
            },
            setter = v =>
            {
                Graphic graphic = GetComponent<Graphic>();
                if (graphic != null)
                    graphic.color = v;
                else
                    _plainColor = v;
            }
        };
        return this;
    }
}
