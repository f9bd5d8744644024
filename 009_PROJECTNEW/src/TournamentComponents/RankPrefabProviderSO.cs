/*
 * Maps each RankPrefabType to a resource path set in the inspector. TryGet builds the lookup on
 * its first call and reuses it after that. Duplicate types in entries make ToDictionary throw.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TournamentComponents
{
    [CreateAssetMenu(menuName = "Tournament/Rank Prefab Provider")]
    public class RankPrefabProviderSO : ScriptableObject
    {
        [SerializeField] 
        private List<RankPrefabEntry> entries;
        
        private Dictionary<RankPrefabType, string> _cache;

        public bool TryGet(RankPrefabType type, out string path)
        {
            if (_cache == null)
            {
                _cache = entries.ToDictionary(x => x.type, x => x.path);
            }
    
            return _cache.TryGetValue(type, out path);
        }
    }
}
