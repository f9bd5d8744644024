/*
 * Maps emoji IDs to their visual data through a dictionary built on the first TryGet; a repeated
 * ID keeps the later entry, and OnValidate clears the cache so inspector edits rebuild it.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "NewEmojiVisualsData", menuName = "Emoji-SO/Emoji-Visuals", order = 1)]
public class EmojiVisualsSO : ScriptableObject {
    public List<EmojiVisualData> EmojiVisualDataList;

    private Dictionary<int, EmojiVisualData> _lookup;

    public bool TryGet(int id, out EmojiVisualData result)
    {
        BuildLookup();
        return _lookup.TryGetValue(id, out result);
    }

    private void BuildLookup()
    {
        if (_lookup != null) return;

        _lookup = new Dictionary<int, EmojiVisualData>();
        foreach (var item in EmojiVisualDataList)
        {
            _lookup[item.Id] = item;
        }
    }

    private void OnValidate()
    {
        _lookup = null;
    }
}
