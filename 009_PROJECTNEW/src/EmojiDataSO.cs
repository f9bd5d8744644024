/*
 * Holds the per-category emoji data and looks it up by EmojiCategory through a dictionary built on
 * the first TryGet; a duplicate category keeps the later list entry, and OnValidate drops the
 * cache so inspector edits are picked up.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "NewEmojiData", menuName = "Emoji-SO/Emoji-Data", order = 1)]
public class EmojiDataSO : ScriptableObject {
    public List<EmojiStruct> EmojisListCategoryWise;

    private Dictionary<EmojiCategory, EmojiStruct> _lookup;

    public bool TryGet(EmojiCategory category, out EmojiStruct result)
    {
        BuildLookup();
        return _lookup.TryGetValue(category, out result);
    }

    private void BuildLookup()
    {
        if (_lookup != null) return;

        _lookup = new Dictionary<EmojiCategory, EmojiStruct>();
        foreach (var item in EmojisListCategoryWise)
        {
            _lookup[item.EmojiCategory] = item;
        }
    }

    private void OnValidate()
    {
        _lookup = null;
    }
}
