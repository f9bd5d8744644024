/*
 * Pools AnimatedGameChip instances and instantiates from the prefab given to SetPrefabToSpawn when
 * no idle chip is queued. Instance prefers a table-scoped pool and otherwise lazily creates a
 * single shared fallback. ResetPool and Dispose clear the queue without destroying the chip
 * objects.
 */
using System;
using _PROJECT_NEW.Scripts.Composition;
using UnityEngine;
using UnityEngine.Pool;

public class GameChipsPool : GenericObjectPool<AnimatedGameChip>, IDisposable
{
    private AnimatedGameChip gameChipPrefab;

    public static GameChipsPool Instance =>
        TableScoped<GameChipsPool>.TryGet(out GameChipsPool scoped) ? scoped : legacyInstance ?? (legacyInstance = new GameChipsPool());

    private static GameChipsPool legacyInstance;
    
    public void ResetPool()
    {
        inactiveItemsList.Clear();
    }
    
    public void Dispose()
    {
        ResetPool();
    }
    
    /// <summary>
    /// Must be set before any GetChipFromPool call that finds the queue empty, because CreateItem
    /// instantiates this prefab.
    /// </summary>
    public void SetPrefabToSpawn(AnimatedGameChip animatedGameChipPrefab)
    {
        this.gameChipPrefab = animatedGameChipPrefab;
    }
    
    public AnimatedGameChip GetChipFromPool()
    {
        return GetItem();
    }
    
    public void ReturnChipToPool(AnimatedGameChip gameChip)
    {
        ReturnItem(gameChip);
    }

    protected override AnimatedGameChip CreateItem()
    {
        return GameObject.Instantiate(gameChipPrefab);
    }
}
