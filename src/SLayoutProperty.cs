/*
 * Defines layout properties that read and write a value through getter and setter delegates. A
 * property write first registers the property with any animation currently being defined, then
 * applies the value.
 */
using System;
using UnityEngine;

public abstract class SLayoutProperty<T>
{
	public Func<T> getter;
	public Action<T> setter;
	public SAnimatedProperty<T> animatedProperty;
	/// <summary>
	/// Each subclass sets how values blend. Float blends in a straight line. Angle takes the
	/// shorter way round, so 350 to 10 at t 0.5 gives 0, not 180. Color blends each channel.
	/// </summary>
	public abstract T Lerp(T v0, T v1, float t);
	public T value
	{
		get
		{
			return getter();
		}
		set
		{
			// When an animation is being defined, SetupPropertyAnim runs before setter writes the
			// new value. Outside a definition, the write is applied directly.
			SLayoutAnimation sLayoutAnimation = SLayoutAnimation.AnimationUnderDefinition();
			if (sLayoutAnimation != null)
			{
				sLayoutAnimation.SetupPropertyAnim(this);
			}
			setter(value);
		}
	}
}

public class SLayoutFloatProperty : SLayoutProperty<float>
{
	public override float Lerp(float v0, float v1, float t)
	{
		return v0 + t * (v1 - v0);
	}
}

public class SLayoutAngleProperty : SLayoutProperty<float>
{
	public override float Lerp(float v0, float v1, float t)
	{
		return Mathf.LerpAngle(v0, v1, t);
	}
}

public class SLayoutColorProperty : SLayoutProperty<Color>
{
	public override Color Lerp(Color v0, Color v1, float t)
	{
		return Color.Lerp(v0, v1, t);
	}
}
