/*
 * Pools DecoyCard instances on top of GenericObjectPool. SetPrefabToSpawn must supply the prefab
 * and parent root before CreateItem can make cards, and CreateItem returns null until then.
 * ResetPool, which Dispose also calls, clears the inactive list, the prefab and the prewarm flag,
 * so a new prefab can then be set.
 */
using _PROJECT_NEW.Scripts.Composition;
using UnityEngine;

public class DecoyCardPool : GenericObjectPool<DecoyCard>, System.IDisposable
{
    private static DecoyCardPool legacyInstance;
    /// <summary>
    /// A table-scoped registration wins; otherwise a static instance is created on first use and
    /// reused.
    /// </summary>
    public static DecoyCardPool Instance => (TableScoped<DecoyCardPool>.TryGet(out DecoyCardPool container) ? container : legacyInstance) ?? (legacyInstance = new DecoyCardPool());
    private DecoyCard prefabToSpawn;
    private Transform poolRoot;
    private bool isPrewarmed;

    public void Dispose()
    {
        ResetPool();
    }
    
    public void SetPrefabToSpawn(DecoyCard prefab, Transform root)
    {
        // The first non-null prefab is kept, and later calls are ignored until ResetPool clears
        // it.
        if (prefab == null || prefabToSpawn != null) return;

        prefabToSpawn = prefab;
        poolRoot = root;
    }
    
    public void EnsurePrewarmed(int count)
    {
        if (isPrewarmed || prefabToSpawn == null)
            return;

        // The flag is set before the loops, so prewarming runs at most once per reset.
        isPrewarmed = true;

        // All cards are held at once before any is returned, so no GetItem call in the loop can be
        // handed a card that was just returned.
        DecoyCard[] warmupCards = new DecoyCard[count];
        for (int i = 0; i < count; i++)
        {
            warmupCards[i] = GetItem();
        }

        for (int i = 0; i < count; i++)
        {
            ReturnItem(warmupCards[i]);
        }
    }
    
    protected override DecoyCard CreateItem()
    {
        if (prefabToSpawn == null) return null;

        var card = Object.Instantiate(prefabToSpawn, poolRoot);
        card.gameObject.SetActive(false);
        return card;
    }

    public DecoyCard GetCardFromPool()
    {
        return GetItem();
    }

    public void ReturnCardToPool(DecoyCard card)
    {
        if (poolRoot != null)
        {
            // Cards are re-parented under the pool root before going back to the inactive list.
            card.transform.SetParent(poolRoot, false);
        }
        ReturnItem(card);
    }

    public void ResetPool()
    {
        inactiveItemsList.Clear();
        prefabToSpawn = null;
        poolRoot = null;
        isPrewarmed = false;
    }
}
