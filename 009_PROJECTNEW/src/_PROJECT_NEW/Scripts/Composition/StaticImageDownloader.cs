/*
 * Implements IImageDownloader by forwarding each call unchanged to the matching static
 * ResourceDownloader method. The class keeps no state of its own, so any number of instances
 * behave the same.
 */
using System;
using ElveFen.Contracts;
using UnityEngine;

namespace _PROJECT_NEW.Scripts.Composition
{
    /// <summary>
    /// Image downloads delegated to the static ResourceDownloader.
    /// </summary>
    public sealed class StaticImageDownloader : IImageDownloader
    {
        public void DownloadImage(string url, Action<Sprite> callback)
        {
            ResourceDownloader.DownloadImage(url, callback);
        }

        public void DownloadImageWebP(string url, Action<Sprite> callback)
        {
            ResourceDownloader.DownloadImageWebP(url, callback);
        }

        /// <summary>
        /// Unlike the URL downloads, this callback also receives a string alongside the sprite.
        /// </summary>
        public void LoadImageFromFile(string cachedFilePath, Action<Sprite, string> callback)
        {
            ResourceDownloader.LoadImageFromFile(cachedFilePath, callback);
        }
    }
}
