/*
 * Stand-in for the SLayout UI library's SLayoutAnimation (not available here).
 * One running animation of an SLayout. While its definition delegate runs, each layout property
 * written registers with it and keeps its old value as the start; after the delegate, every
 * property is reset to its start and tweened each frame towards the value just written. Time is
 * unscaled, so banners still animate while the game is paused. When the time is up the properties
 * are left at their end values and done is called; cancelling leaves them where they are and skips
 * done. A shared runner object advances all animations every frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SLayoutAnimation
{
    private static readonly List<SLayoutAnimation> _underDefinition = new List<SLayoutAnimation>();
    private static readonly List<SLayoutAnimation> _running = new List<SLayoutAnimation>();
    private static Runner _runner;

    private readonly List<SAnimatedProperty> _properties = new List<SAnimatedProperty>();
    private SLayout _owner;
    private float _duration;
    private float _delay;
    private float _time;
    private AnimationCurve _curve;
    private Action _done;

    public static SLayoutAnimation AnimationUnderDefinition()
    {
        return _underDefinition.Count > 0 ? _underDefinition[_underDefinition.Count - 1] : null;
    }

    /// <summary>
    /// Called by a property just before it is written. A property written twice in one definition
    /// keeps its first start; one that another animation tweens is taken over from where it is now.
    /// </summary>
    public void SetupPropertyAnim<T>(SLayoutProperty<T> property)
    {
        SAnimatedProperty<T> current = property.animatedProperty;
        if (current != null)
        {
            if (current.animation == this)
                return;
            current.animation._properties.Remove(current);
            current.Remove();
        }

        SAnimatedProperty<T> animated = SAnimatedProperty<T>.Create(_duration, _delay, property, this);
        animated.start = property.getter();
        _properties.Add(animated);
    }

    internal static void Run(SLayout owner, float duration, float delay, AnimationCurve curve, Action animAction, Action<float> customAnim, Action done)
    {
        SLayoutAnimation anim = new SLayoutAnimation { _owner = owner, _duration = duration, _delay = delay, _curve = curve, _done = done };

        if (customAnim != null)
            anim._properties.Add(new SAnimatedCustomProperty(customAnim, duration, delay));

        if (animAction != null)
        {
            _underDefinition.Add(anim);
            try
            {
                animAction();
            }
            finally
            {
                _underDefinition.Remove(anim);
            }
        }

        foreach (SAnimatedProperty property in anim._properties)
            property.Start();

        _running.Add(anim);
        anim.Advance(0f);

        if (_runner == null && _running.Count > 0)
        {
            GameObject go = new GameObject("SLayoutAnimation");
            UnityEngine.Object.DontDestroyOnLoad(go);
            _runner = go.AddComponent<Runner>();
        }
    }

    internal static bool IsAnimating(SLayout owner)
    {
        return _running.Exists(a => (object)a._owner == owner);
    }

    internal static void Cancel(SLayout owner)
    {
        foreach (SLayoutAnimation anim in _running.FindAll(a => (object)a._owner == owner))
            anim.Stop();
    }

    private void Stop()
    {
        foreach (SAnimatedProperty property in _properties)
            property.Remove();
        _properties.Clear();
        _running.Remove(this);
    }

    private void Advance(float deltaTime)
    {
        _time += deltaTime;
        bool finished = _time >= _delay + _duration;

        for (int i = 0; i < _properties.Count; i++)
        {
            SAnimatedProperty property = _properties[i];
            if (_time < property.delay && !finished)
                continue;
            float t = finished || property.duration <= 0f ? 1f : Mathf.Clamp01((_time - property.delay) / property.duration);
            if (_curve != null && !finished)
                t = _curve.Evaluate(t);
            property.Animate(t);
        }

        if (finished)
        {
            Stop();
            if (_done != null)
                _done();
        }
    }

    private class Runner : MonoBehaviour
    {
        private void Update()
        {
            foreach (SLayoutAnimation anim in _running.ToArray())
            {
                if (!_running.Contains(anim))
                    continue;
                // An animation whose layout was destroyed (a scene change) is dropped.
                if (anim._owner == null)
                    anim.Stop();
                else
                    anim.Advance(Time.unscaledDeltaTime);
            }
        }
    }
}
