// Stands in for VoxelBusters Cross Platform Native Plugins (VoxelBusters.NativePlugins): a share sheet that
// is recorded when shown, and a media library whose saves to the gallery are recorded and succeed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
    public class ShareSheet
    {
        public string Text;
        public string ImagePath;

        public void AttachImageAtPath(string path)
        {
            ImagePath = path;
        }
    }

    public class Sharing
    {
        // Stand-in extra: the sheets shown so far.
        public readonly List<ShareSheet> Shown = new List<ShareSheet>();

        public void ShowView(ShareSheet sheet, Action<bool> onCompletion)
        {
            Shown.Add(sheet);
        }
    }

    public class NativeUI
    {
        public void SetPopoverPointAtLastTouchPosition() { }
    }

    public class MediaLibrary
    {
        // Stand-in extra: the images saved so far.
        public readonly List<Texture2D> Saved = new List<Texture2D>();

        public void SaveImageToGallery(Texture2D texture, Action<bool> onCompletion)
        {
            Saved.Add(texture);
            onCompletion?.Invoke(true);
        }
    }

    public static class NPBinding
    {
        public static readonly Sharing Sharing = new Sharing();
        public static readonly NativeUI UI = new NativeUI();
        public static readonly MediaLibrary MediaLibrary = new MediaLibrary();
    }
}
