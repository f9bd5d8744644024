/*
 * Contract for loading Unity assets by address string, where the int handle given to the callback
 * is what Release later takes back.
 */
using System;
using UnityEngine;

namespace ElveFen.Contracts
{
    public interface IAssetLoader
    {
        /// <param name="address">Address string</param>
        /// <param name="onLoaded">Returns (asset, handle)</param>
        void Load< T >( string address, Action<T, int > onLoaded ) where T : UnityEngine.Object;
        void Release( int handle );
        int OpenHandleCount { get; }
    }
}
