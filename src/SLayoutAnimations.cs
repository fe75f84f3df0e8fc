/*
 * Animates single layout values and pools the animations for reuse. A typed animation, when
 * started, saves the property's current value as its end and resets the property to start. Each
 * frame it writes a value interpolated between the two. Remove detaches it from its property and
 * returns it to a per-type pool, which Create draws from. A custom variant instead passes the
 * progress value to a callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public abstract class SAnimatedProperty
{
    public float delay;
    public float duration;

    public abstract void Start();
    public abstract void Remove();
    public abstract void Animate(float lerpValue);
}

public class SAnimatedProperty<T> : SAnimatedProperty
{
    /// <summary>
    /// Static, so all animations of the same T share one pool. Remove pushes into it and Create
    /// pops from it.
    /// </summary>
    private static Stack<SAnimatedProperty<T>> _reusePool = new Stack<SAnimatedProperty<T>>();

    public SLayoutProperty<T> property;
    public SLayoutAnimation animation;
    public T start;
    public T end;

    public override void Start()
    {
        // Order matters here. The end value must be read before start is written, or the current
        // value would be lost.
        end = property.getter();

        property.setter(start);
    }

    public override void Remove()
    {
        // The property's back-link is cleared first, so it never points at a pooled object that
        // may later serve another property.
        property.animatedProperty = null;
        property = null;
        animation = null;
        start = default(T);
        end = default(T);

        _reusePool.Push(this);
    }

    public override void Animate(float lerpValue)
    {
        property.value = property.Lerp(start, end, lerpValue);
    }

    /// <summary>
    /// Create never sets start. The caller must assign it before Start, because a pooled instance
    /// has start reset to default.
    /// </summary>
    public static SAnimatedProperty<T> Create(float duration, float delay, SLayoutProperty<T> layoutProperty, SLayoutAnimation anim)
    {
        SAnimatedProperty<T> sAnimatedProperty = null;

        if (_reusePool.Count > 0)
        {
            sAnimatedProperty = _reusePool.Pop();
        }
        else
        {
            sAnimatedProperty = new SAnimatedProperty<T>();
        }

        sAnimatedProperty.duration  = duration;
        sAnimatedProperty.delay     = delay;
        sAnimatedProperty.animation = anim;
        sAnimatedProperty.property  = layoutProperty;
        layoutProperty.animatedProperty = sAnimatedProperty;

        return sAnimatedProperty;
    }
}

public class SAnimatedCustomProperty : SAnimatedProperty
{
    private Action<float> _customAnim;

    public SAnimatedCustomProperty(Action<float> customAnim, float duration, float delay)
    {
        _customAnim = customAnim;

        this.duration = duration;
        this.delay = delay;
    }

    public override void Start()
    {
    }

    public override void Remove()
    {
    }

    public override void Animate(float lerpValue)
    {
        _customAnim(lerpValue);
    }
}
