/*
 * Contract for loading sprites, sprite arrays, text, audio and GameObjects by path through
 * callbacks, with methods to release one asset, a sprite array, or everything.
 */
using System;
using UnityEngine;

namespace ElveFen.Contracts
{
    public interface IResourceProvider
    {
        /// <summary>
        /// unloadAfterHandEnd defaults to true on every single-asset load, and LoadAllSprites takes
        /// no such flag.
        /// </summary>
        void LoadSprite( string path, Action<Sprite> callback, bool unloadAfterHandEnd = true );
        void LoadAllSprites( string path, Action<Sprite[]> callback );
        void LoadText( string path, Action<TextAsset> callback, bool unloadAfterHandEnd = true );
        void LoadSound( string path, Action<AudioClip> callback, bool unloadAfterHandEnd = true );
        void LoadGameObject( string path, Action<GameObject> callback, bool unloadAfterHandEnd = true );
        void Release( UnityEngine.Object asset );
        void ReleaseSprites( Sprite[] sprites );
        void UnloadAll();
    }
}
