/*
 * Keeps throwable entries and categories as lists edited in the inspector and answers lookups by
 * id or category through dictionaries built on first query. OnValidate clears both so inspector
 * edits are rebuilt on the next lookup.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "NewThrowableData", menuName = "Throwable-SO/Throwable-Data", order = 1)]
public class ThrowableDataSO : ScriptableObject {
  public List<ThrowableStruct>         ThrowablesDataList;
  public List<ThrowableCategoryStruct> ThrowableCategories;

  private Dictionary<int, ThrowableStruct>                   _lookup;
  private Dictionary<ThrowableCategory, ThrowableCategoryStruct> _categoryLookup;

  public bool TryGet(int id, out ThrowableStruct result) {
    BuildLookup();
    return _lookup.TryGetValue(id, out result);
  }

  public bool TryGetCategory(ThrowableCategory category, out ThrowableCategoryStruct result) {
    if (_categoryLookup == null) {
      _categoryLookup = new Dictionary<ThrowableCategory, ThrowableCategoryStruct>();
      // A null category list leaves an empty dictionary, so every category lookup returns false.
      if (ThrowableCategories != null) {
        foreach (var cat in ThrowableCategories)
          _categoryLookup[cat.Category] = cat;
      }
    }
    return _categoryLookup.TryGetValue(category, out result);
  }

  private void BuildLookup() {
    if (_lookup != null)
      return;

    _lookup = new Dictionary<int, ThrowableStruct>();
    // A duplicate Id does not throw; the later list entry overwrites the earlier one.
    foreach (var t in ThrowablesDataList)
      _lookup[t.Id] = t;
  }

  private void OnValidate() {
    _lookup = null; // Rebuild if editor change
    _categoryLookup = null;
  }
}
