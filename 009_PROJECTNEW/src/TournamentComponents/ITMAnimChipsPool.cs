/*
 * Pools chips for the in-the-money animation: callers take and return them through GetChipFromPool
 * and ReturnChipToPool, and chips the pool creates are instantiated from the prefab given to
 * SetPrefabToSpawn.
 */
using System;
using UnityEngine;
using _PROJECT_NEW.Scripts.Composition;

namespace TournamentComponents
{
	public class ITMAnimChipsPool : GenericObjectPool<ITMAnimChips>, IDisposable
	{
		private static ITMAnimChipsPool legacyInstance;
		/// <summary>
		/// A table-scoped pool wins; otherwise one lazily created fallback pool is shared by all
		/// callers.
		/// </summary>
		public static ITMAnimChipsPool Instance =>
			TableScoped<ITMAnimChipsPool>.TryGet(out var instance) ? instance : legacyInstance ??= new();

		/// <summary>
		/// Empties the inactive list without destroying those chip objects; Dispose does just this.
		/// </summary>
		public void ResetPool()
		{
			inactiveItemsList.Clear();
		}

		public void Dispose()
		{
			ResetPool();
		}

		private ITMAnimChips animChipPrefab;
		public void SetPrefabToSpawn(ITMAnimChips animatedGameChipPrefab)
		{
			animChipPrefab = animatedGameChipPrefab;
		}
		public ITMAnimChips GetChipFromPool()
		{
			return GetItem();
		}

		public void ReturnChipToPool(ITMAnimChips gameChip)
		{
			ReturnItem(gameChip);
		}

		protected override ITMAnimChips CreateItem()
		{
			return UnityEngine.Object.Instantiate(animChipPrefab);
		}
	}
}
