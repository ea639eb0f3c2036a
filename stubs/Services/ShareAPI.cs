// Stand-in for the native share-sheet plug-in (Services.API.ShareAPI): prints what would be shared.
using System;
using UnityEngine;

namespace Services.API
{
    public static class ShareAPI
    {
        public static void ShareImage(string title, string message, Texture2D image) =>
            Console.WriteLine("Share: " + title + " | " + message + " | image " + image.width + "x" + image.height);
    }
}
