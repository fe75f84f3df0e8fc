/*
 * Writes one sample line through each MonoDebug colour helper and each size, italic and bold
 * combination of Log at start, to show their rich-text output.
 */
using UnityEngine;

public class MessageTester : MonoBehaviour {

    public Color DebugMessageColor = Color.black;

    void Start()
    {
        MonoDebug.LogGreen("The Green Message");
        MonoDebug.LogBlue("The Blue Message.");
        MonoDebug.LogCyan("The Cyan Message.");
        MonoDebug.LogGray("The Gray Message.");
        MonoDebug.LogGrey("The Grey Message.");
        MonoDebug.LogWhite("The White Message.");
        MonoDebug.LogRed("The Red Message.");
        MonoDebug.LogMagenta("The Magenta Message.");
        MonoDebug.LogYellow("The Yellow Message.");
        MonoDebug.LogColor("The Color Message.", DebugMessageColor);
        // MonoDebug.Log clamps sizes above 26 to 26, so 26 is the largest size these samples can
        // show.
        MonoDebug.Log("The Size only.", 14);
        MonoDebug.Log("The Size and Italic", 18, true);
        MonoDebug.Log("The Size and Bold", 22, false, true);
        MonoDebug.Log("The Size, Italic and Bold", 26, true, true);
        MonoDebug.Log("The Size, Color, Italic and Bold", 26, Color.green, true, true);
    }
}
