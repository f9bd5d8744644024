/*
 * Contract for loading a GameObject from an untyped key through a callback.
 */
using System;
using UnityEngine;

namespace ElveFen.Contracts
{
    public interface IAddressableKeyProvider
    {
        void LoadGameObjectByKey( object key, Action<GameObject> callback );
    }
}
