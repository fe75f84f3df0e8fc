using System;
using System.Linq;
using UnityEngine;

internal static class MonoDebug {

    private static bool isOn = true;

    private static bool IsMonoDebugOn()
    {
        isOn = (PlayerPrefs.GetInt("isOn") != 0);

        if (isOn)
        {
            return true;
        }

        return false;
    }

    private static bool isEditor()
    {
        return false;
    }

    internal static void Assert(bool condition, bool ShowDebug = true)
    {
        if (ShowDebug && IsMonoDebugOn())
        {
            if (isEditor())
            {
            }
        }
    }

    internal static void AssertFormat(bool condition, string format, bool ShowDebug = true, params object[] args)
    {
        if (ShowDebug && IsMonoDebugOn())
        {
            if (isEditor())
            {
            }
        }
    }

    internal static void LogAssertion(object message, bool ShowDebug = true)
    {
        if (ShowDebug && IsMonoDebugOn())
        {
            if (isEditor())
            {
            }
        }
    }

    internal static void LogAssertionFormat(string format, bool ShowDebug = true, params object[] args)
    {
        if (ShowDebug && IsMonoDebugOn())
        {
            if (isEditor())
            {
            }
        }
    }

    /// <summary>
    /// Logs message to the Unity Console.
    /// </summary>
    /// <param name="message">Message.</param>
    /// <param name="ShowDebug">Debug will be on by default.</param>
    internal static void Log(object message, bool ShowDebug = true)
    {
        if (ShowDebug && IsMonoDebugOn())
        {
            if (isEditor())
            {
                Debug.Log(message);
            }
        }
    }

    /// <summary>
    /// Logs message to the Unity Console.
    /// </summary>
    /// <param name="message">Message.</param>
    /// <param name="_size">The size of the text.</param>
    /// <param name="isItalic">Whether the text will be ITALIC or not.</param>
    /// <param name="isBold">Whether the text will be BOLD or not.</param>
    /// <param name="ShowDebug">Debug will be on by default.</param>
    internal static void Log(object message, int _size, bool isItalic = false, bool isBold = false, bool ShowDebug = true)
    {
        if (ShowDebug && IsMonoDebugOn())
        {
            if (isEditor())
            {
                if (_size > 26)
                {
                    _size = 26;
                }

                if (isItalic == true && isBold == false)
                {
                    Debug.Log("<i><size=" + _size + ">" + message + "</size></i>");
                }
                else if (isBold == true && isItalic == false)
                {
                    Debug.Log("<b><size=" + _size + ">" + message + "</size></b>");
                }
                else if (isItalic == true && isBold == true)
                {
                    Debug.Log("<i><b><size=" + _size + ">" + message + "</size></b></i>");
                }
                else
                {
                    Debug.Log("<size=" + _size + ">" + message + "</size>");
                }
            }
        }
    }

    /// <summary>
    /// Logs message to the Unity Console.
    /// </summary>
    /// <param name="message">Message.</param>
    /// <param name="_size">The size of the text.</param>
    /// <param name="_color">The color of the text.</param>
    /// <param name="isItalic">Whether the text will be ITALIC or not.</param>
    /// <param name="isBold">Whether the text will be BOLD or not.</param>
    /// <param name="ShowDebug">Debug will be on by default.</param>
    internal static void Log(object message, int _size, Color _color, bool isItalic = false, bool isBold = false, bool ShowDebug = true)
    {
        if (ShowDebug && IsMonoDebugOn())
        {
            if (isEditor())
            {
                if (_size > 26)
                {
                    _size = 26;
                }

                string _hexColor = string.Format("#{0:X2}{1:X2}{2:X2}", (byte)(_color.r * 255), (byte)(_color.g * 255), (byte)(_color.b * 255));

                if (isItalic == true && isBold == false)
                {
                    Debug.Log("<i><color=" + _hexColor + "><size=" + _size + ">" + message + "</size></color></i>");
                }

                else if (isBold == true && isItalic == false)
                {
                    Debug.Log("<b><color=" + _hexColor + "><size=" + _size + ">" + message + "</size></color></b>");
                }

                else if (isItalic == true && isBold == true)
                {
                    Debug.Log("<i><b><color=" + _hexColor + "><size=" + _size + ">" + message + "</size></color></b></i>");
                }
                else
                {
                    Debug.Log("<size=" + _size + "><color=" + _hexColor + ">" + message + "</color></size>");
                }
            }
        }
    }

    /// <summary>
    /// Logs message to the Unity Console.
    /// </summary>
    /// <param name="message">Message.</param>
    /// <param name="ShowDebug">Debug will be on by default.</param>
    internal static void LogGreen(object message, bool ShowDebug = true)
    {
        if (ShowDebug && IsMonoDebugOn())
        {
            if (isEditor())
            {
                Color _color = Color.green;
                Debug.Log(string.Format("<color=#{0:X2}{1:X2}{2:X2}>{3}</color>", (byte)(_color.r * 255), (byte)(_color.g * 255), (byte)(_color.b * 255), message));
            }
        }
    }

    /// <summary>
    /// Logs message to the Unity Console.
    /// </summary>
    /// <param name="message">Message.</param>
    /// <param name="ShowDebug">Debug will be on by default.</param>
    internal static void LogBlue(object message, bool ShowDebug = true)
    {
        if (ShowDebug && IsMonoDebugOn())
        {
            if (isEditor())
            {
                Color _color = Color.blue;
                Debug.Log(string.Format("<color=#{0:X2}{1:X2}{2:X2}>{3}</color>", (byte)(_color.r * 255), (byte)(_color.g * 255), (byte)(_color.b * 255), message));
            }
        }
    }

    /// <summary>
    /// Logs message to the Unity Console.
    /// </summary>
    /// <param name="message">Message.</param>
    /// <param name="ShowDebug">Debug will be on by default.</param>
    internal static void LogCyan(object message, bool ShowDebug = true)
    {
        if (ShowDebug && IsMonoDebugOn())
        {
            if (isEditor())
            {
                Color _color = Color.cyan;
                Debug.Log(string.Format("<color=#{0:X2}{1:X2}{2:X2}>{3}</color>", (byte)(_color.r * 255), (byte)(_color.g * 255), (byte)(_color.b * 255), message));
            }
        }
    }

    /// <summary>
    /// Logs message to the Unity Console.
    /// </summary>
    /// <param name="message">Message.</param>
    /// <param name="ShowDebug">Debug will be on by default.</param>
    internal static void LogGray(object message, bool ShowDebug = true)
    {
        if (ShowDebug && IsMonoDebugOn())
        {
            if (isEditor())
            {
                Color _color = Color.gray;
                Debug.Log(string.Format("<color=#{0:X2}{1:X2}{2:X2}>{3}</color>", (byte)(_color.r * 255), (byte)(_color.g * 255), (byte)(_color.b * 255), message));
            }
        }
    }

    /// <summary>
    /// Logs message to the Unity Console.
    /// </summary>
    /// <param name="message">Message.</param>
    /// <param name="ShowDebug">Debug will be on by default.</param>
    internal static void LogGrey(object message, bool ShowDebug = true)
    {
        if (ShowDebug && IsMonoDebugOn())
        {
            if (isEditor())
            {
                Color _color = Color.grey;
                Debug.Log(string.Format("<color=#{0:X2}{1:X2}{2:X2}>{3}</color>", (byte)(_color.r * 255), (byte)(_color.g * 255), (byte)(_color.b * 255), message));
            }
        }
    }

    /// <summary>
    /// Logs message to the Unity Console.
    /// </summary>
    /// <param name="message">Message.</param>
    /// <param name="ShowDebug">Debug will be on by default.</param>
    internal static void LogMagenta(object message, bool ShowDebug = true)
    {
        if (ShowDebug && IsMonoDebugOn())
        {
            if (isEditor())
            {
                Color _color = Color.magenta;
                Debug.Log(string.Format("<color=#{0:X2}{1:X2}{2:X2}>{3}</color>", (byte)(_color.r * 255), (byte)(_color.g * 255), (byte)(_color.b * 255), message));
            }
        }
    }

    /// <summary>
    /// Logs message to the Unity Console.
    /// </summary>
    /// <param name="message">Message.</param>
    /// <param name="ShowDebug">Debug will be on by default.</param>
    internal static void LogWhite(object message, bool ShowDebug = true)
    {
        if (ShowDebug && IsMonoDebugOn())
        {
            if (isEditor())
            {
                Color _color = Color.white;
                Debug.Log(string.Format("<color=#{0:X2}{1:X2}{2:X2}>{3}</color>", (byte)(_color.r * 255), (byte)(_color.g * 255), (byte)(_color.b * 255), message));
            }
        }
    }

    /// <summary>
    /// Logs message to the Unity Console.
    /// </summary>
    /// <param name="message">Message.</param>
    /// <param name="ShowDebug">Debug will be on by default.</param>
    internal static void LogRed(object message, bool ShowDebug = true)
    {
        if (ShowDebug && IsMonoDebugOn())
        {
            if (isEditor())
            {
                Color _color = Color.red;
                Debug.Log(string.Format("<color=#{0:X2}{1:X2}{2:X2}>{3}</color>", (byte)(_color.r * 255), (byte)(_color.g * 255), (byte)(_color.b * 255), message));
            }
        }
    }

    /// <summary>
    /// Logs message to the Unity Console.
    /// </summary>
    /// <param name="message">Message.</param>
    /// <param name="ShowDebug">Debug will be on by default.</param>
    internal static void LogYellow(object message, bool ShowDebug = true)
    {
        if (ShowDebug && IsMonoDebugOn())
        {
            if (isEditor())
            {
                Color _color = Color.yellow;
                Debug.Log(string.Format("<color=#{0:X2}{1:X2}{2:X2}>{3}</color>", (byte)(_color.r * 255), (byte)(_color.g * 255), (byte)(_color.b * 255), message));
            }
        }
    }

    /// <summary>
    /// Logs message to the Unity Console.
    /// </summary>
    /// <param name="message">Message.</param>
    /// <param name="_color">The color of the text.</param>
    /// <param name="ShowDebug">Debug will be on by default.</param>
    internal static void LogColor(object message, Color _color, bool ShowDebug = true)
    {
        if (ShowDebug && IsMonoDebugOn())
        {
            if (isEditor())
            {
                Debug.Log(string.Format("<color=#{0:X2}{1:X2}{2:X2}>{3}</color>", (byte)(_color.r * 255), (byte)(_color.g * 255), (byte)(_color.b * 255), message));
            }
        }
    }

    /// <summary>
    /// Logs message to the Unity Console.
    /// </summary>
    /// <param name="format">String.Format style format string.</param>
    /// <param name="args">Format arguments.</param>
    /// <param name="ShowDebug">Debug will be on by default.</param>
    internal static void LogFormat(string format, bool ShowDebug = true, params object[] args)
    {
        if (ShowDebug && IsMonoDebugOn())
        {
            if (isEditor())
            {
                Debug.LogFormat(format, args);
            }
        }
    }

    /// <summary>
    /// Logs message to the Unity Console.
    /// </summary>
    /// <param name="exception">Runtime Exception.</param>
    /// <param name="ShowDebug">Debug will be on by default.</param>
    internal static void LogException(Exception exception, bool ShowDebug = true)
    {
        if (ShowDebug && IsMonoDebugOn())
        {
            if (isEditor())
            {
                Debug.LogException(exception);
            }
        }
    }


    /// <summary>
    /// Logs message to the Unity Console.
    /// </summary>
    /// <param name="message">Message.</param>
    /// <param name="ShowDebug">Debug will be on by default.</param>
    internal static void LogError(object message, bool ShowDebug = true)
    {
        if (ShowDebug && IsMonoDebugOn())
        {
            if (isEditor())
            {
                Debug.LogError(message);
            }
        }
    }

    /// <summary>
    /// Logs message to the Unity Console.
    /// </summary>
    /// <param name="format">String.Format style format string.</param>
    /// <param name="args">Format arguments.</param>
    /// <param name="ShowDebug">Debug will be on by default.</param>
    internal static void LogErrorFormat(string format, bool ShowDebug = true, params object[] args)
    {
        if (ShowDebug && IsMonoDebugOn())
        {
            if (isEditor())
            {
                Debug.LogErrorFormat(format, args);
            }
        }
    }

    /// <summary>
    /// Logs message to the Unity Console.
    /// </summary>
    /// <param name="message">Message.</param>
    /// <param name="ShowDebug">Debug will be on by default.</param>
    internal static void LogWarning(object message, bool ShowDebug = true)
    {
        if (ShowDebug && IsMonoDebugOn())
        {
            if (isEditor())
            {
                Debug.LogWarning(message);
            }
        }
    }

    /// <summary>
    /// Logs message to the Unity Console.
    /// </summary>
    /// <param name="format">String.Format style format string.</param>
    /// <param name="args">Format arguments.</param>
    /// <param name="ShowDebug">Debug will be on by default.</param>
    internal static void LogWarningFormat(string format, bool ShowDebug = true, params object[] args)
    {
        if (ShowDebug && IsMonoDebugOn())
        {
            if (isEditor())
            {
                Debug.LogWarningFormat(format, args);
            }
        }
    }

    /// <summary>
    /// Draws a line between specified start and end points.
    /// </summary>
    /// <param name="start">Point in world space where the ray should start.</param>
    /// <param name="end">Point in world space where the ray should end.</param>
    /// <param name="ShowDebug">Debug will be on by default.</param>
    internal static void DrawLine(Vector3 start, Vector3 end, bool ShowDebug = true)
    {
        if (ShowDebug && IsMonoDebugOn())
        {
            if (isEditor())
            { 
                Debug.DrawLine(start, end);
            }
        }
    }

    /// <summary>
    /// Draws a line between specified start and end points.
    /// </summary>
    /// <param name="start">Point in world space where the ray should start.</param>
    /// <param name="end">Point in world space where the ray should end.</param>
    /// <param name="color">Color of the line.</param>
    /// <param name="ShowDebug">Debug will be on by default.</param>
    internal static void DrawLine(Vector3 start, Vector3 end, Color color, bool ShowDebug = true)
    {
        if (ShowDebug && IsMonoDebugOn())
        {
            if (isEditor())
            { 
                Debug.DrawLine(start, end, color);
            }
        }
    }

    /// <summary>
    /// Draws a line between specified start and end points.
    /// </summary>
    /// <param name="start">Point in world space where the ray should start.</param>
    /// <param name="end">Point in world space where the ray should end.</param>
    /// <param name="color">Color of the line.</param>
    /// <param name="duration">How long the line should be visible for.</param>
    /// <param name="ShowDebug">Debug will be on by default.</param>
    internal static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool ShowDebug = true)
    {
        if (ShowDebug && IsMonoDebugOn())
        {
            if (isEditor())
            { 
                Debug.DrawLine(start, end, color, duration);
            }
        }
    }

    /// <summary>
    /// Draws a line between specified start and end points.
    /// </summary>
    /// <param name="start">Point in world space where the ray should start.</param>
    /// <param name="end">Point in world space where the ray should end.</param>
    /// <param name="color">Color of the line.</param>
    /// <param name="duration">How long the line should be visible for.</param>
    /// <param name="deapthTest">Should the line be obscured by objects closer to the camera.</param>
    /// <param name="ShowDebug">Debug will be on by default.</param>
    internal static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool deapthTest, bool ShowDebug = true)
    {
        if (ShowDebug && IsMonoDebugOn())
        {
            if (isEditor())
            { 
                Debug.DrawLine(start, end, color, duration, deapthTest);
            }
        }
    }

    /// <summary>
    /// Draws a line from start to start + dir in world coordinates.
    /// </summary>
    /// <param name="start">Point in world space where the ray should start.</param>
    /// <param name="dir">Direction and length of the ray.</param>
    /// <param name="ShowDebug">Debug will be on by default.</param>
    internal static void DrawRay(Vector3 start, Vector3 dir, bool ShowDebug = true)
    {
        if (ShowDebug && IsMonoDebugOn())
        {
            if (isEditor())
            { 
                Debug.DrawRay(start, dir);
            }
        }
    }

    /// <summary>
    /// Draws a line from start to start + dir in world coordinates.
    /// </summary>
    /// <param name="start">Point in world space where the ray should start.</param>
    /// <param name="dir">Direction and length of the ray.</param>
    /// <param name="color">Color of the ray.</param>
    /// <param name="ShowDebug">Debug will be on by default.</param>
    internal static void DrawRay(Vector3 start, Vector3 dir, Color color, bool ShowDebug = true)
    {
        if (ShowDebug && IsMonoDebugOn())
        {
            if (isEditor())
            { 
                Debug.DrawRay(start, dir, color);
            }
        }
    }

    /// <summary>
    /// Draws a line from start to start + dir in world coordinates.
    /// </summary>
    /// <param name="start">Point in world space where the ray should start.</param>
    /// <param name="dir">Direction and length of the ray.</param>
    /// <param name="color">Color of the ray.</param>
    /// <param name="duration">How long the line will be visible for.</param>
    /// <param name="ShowDebug">Debug will be on by default.</param>
    internal static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool ShowDebug = true)
    {
        if (ShowDebug && IsMonoDebugOn())
        {
            if (isEditor())
            { 
                Debug.DrawRay(start, dir, color, duration);
            }
        }
    }

    /// <summary>
    /// Draws a line from start to start + dir in world coordinates.
    /// </summary>
    /// <param name="start">Point in world space where the ray should start.</param>
    /// <param name="dir">Direction and length of the ray.</param>
    /// <param name="color">Color of the ray.</param>
    /// <param name="duration">How long the line will be visible for.</param>
    /// <param name="deapthTest">Should the line be obscured by other objects closer to the camera.</param>
    /// <param name="ShowDebug">Debug will be on by default.</param>
    internal static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool deapthTest, bool ShowDebug = true)
    {
        if (ShowDebug && IsMonoDebugOn())
        {
            if (isEditor())
            { 
                Debug.DrawRay(start, dir, color, duration, deapthTest);
            }
        }
    }

}
