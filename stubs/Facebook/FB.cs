// Stands in for the Facebook SDK for Unity (Facebook.Unity): FB.FeedShare posts nothing, records the link
// and calls back at once with a result.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public interface IShareResult { }

    public delegate void FacebookDelegate<T>(T result);

    public static class FB
    {
        class ShareResult : IShareResult { }

        // Stand-in extra: the links shared so far.
        public static readonly List<Uri> SharedLinks = new List<Uri>();

        public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription, Uri picture, string mediaSource, FacebookDelegate<IShareResult> callback)
        {
            SharedLinks.Add(link);
            callback?.Invoke(new ShareResult());
        }
    }
}
