/*
 * Rank popup prefab kinds, plus a serializable pair that ties one kind to a path string so prefab
 * lists can be set up as data.
 */
using System;
using UnityEngine;

namespace TournamentComponents
{
    /// <summary>
    /// Types of rank popup prefabs
    /// </summary>
    public enum RankPrefabType
    {
        Winner,
        IntheMoney,
        BurstOut,
        BubbleProtection,
        MultiDay
    }

    [Serializable]
    public struct RankPrefabEntry
    {
        public RankPrefabType type;

        public string path;
    }
}
