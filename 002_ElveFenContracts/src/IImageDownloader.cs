/*
 * Contract for getting Sprites through callbacks, either downloaded from a URL, with a separate
 * WebP entry, or read from a cached file path.
 */
using System;
using UnityEngine;

namespace ElveFen.Contracts
{
    public interface IImageDownloader
    {
        void DownloadImage( string url, System.Action<Sprite> callback );
        void DownloadImageWebP( string url, System.Action<Sprite> callback );
        /// <summary>
        /// Unlike the URL methods, this callback gets a string along with the Sprite.
        /// </summary>
        void LoadImageFromFile( string cachedFilePath, System.Action<Sprite, string> callback );
    }
}
