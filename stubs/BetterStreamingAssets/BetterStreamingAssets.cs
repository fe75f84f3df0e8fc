// Stands in for the Better Streaming Assets plugin (BetterStreamingAssets): reads files under
// Application.streamingAssetsPath; Initialize must come first.
using System.IO;
using UnityEngine;

public static class BetterStreamingAssets
{
    static string root;

    public static void Initialize()
    {
        root = Application.streamingAssetsPath;
    }

    public static byte[] ReadAllBytes(string path)
    {
        return File.ReadAllBytes(Path.Combine(root, path));
    }
}
