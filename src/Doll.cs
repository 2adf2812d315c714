using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A doll that wears copies of EquippableItem prefabs. Each worn copy is made as a child of the
/// doll and tracked by its prefab, so it stays worn when a caller moves it to another parent.
/// </summary>
public class Doll : CheckedMonoBehaviour
{
    /// <summary>
    /// What a save keeps of a doll: its prefab name, its rotation and its worn items by name.
    /// </summary>
    [Serializable]
    public class DollSave
    {
        public string dollName;
        public Quaternion rotation;
        public Dictionary<string, DollItem> dollItems = new Dictionary<string, DollItem>();
    }

    /// <summary>
    /// What a save keeps of a worn item.
    /// </summary>
    [Serializable]
    public class DollItem
    {
        public Vector3 position;
        public Quaternion rotation;
        public Color color;
    }

    [CanBeEmpty]
    public EquippableItem[] defaultDollSpecificItems;

    /// <summary>
    /// Worn copies keyed by the prefab they were made from.
    /// </summary>
    private Dictionary<EquippableItem, EquippableItem> equippedItems = new Dictionary<EquippableItem, EquippableItem>();

    public void EquipDefaultDollSpecificItems()
    {
        foreach (EquippableItem item in defaultDollSpecificItems)
        {
            EquipItem(item);
        }
    }

    /// <summary>
    /// Takes off the same item and every worn item needing one of its slots, then wears a new
    /// copy. The copy is made under the doll, so its Awake records its place on this doll
    /// (mirrored with a mirrored doll), and is named like the prefab.
    /// </summary>
    public EquippableItem EquipItem(EquippableItem prefab)
    {
        List<EquippableItem> clashing = equippedItems.Keys
            .Where(worn => worn == prefab || worn.neededSlots.Intersect(prefab.neededSlots).Any()).ToList();
        foreach (EquippableItem worn in clashing)
        {
            UnequipItem(worn);
        }
        EquippableItem copy = Instantiate(prefab, transform);
        copy.name = prefab.name;
        equippedItems[prefab] = copy;
        return copy;
    }

    /// <summary>
    /// Forgets the worn copy at once and destroys it (Destroy itself is deferred).
    /// </summary>
    public void UnequipItem(EquippableItem prefab)
    {
        EquippableItem copy;
        if (equippedItems.TryGetValue(prefab, out copy))
        {
            equippedItems.Remove(prefab);
            if (copy != null)
            {
                Destroy(copy.gameObject);
            }
        }
    }

    public bool HasItemEquipped(EquippableItem prefab)
    {
        return equippedItems.ContainsKey(prefab);
    }

    /// <summary>
    /// The worn copy of the prefab, or null.
    /// </summary>
    public EquippableItem GetDisplayedItemEquipped(EquippableItem prefab)
    {
        EquippableItem copy;
        equippedItems.TryGetValue(prefab, out copy);
        return copy;
    }

    public int GetNumberCurrentDisplayedItems()
    {
        return equippedItems.Values.Count(copy => copy.gameObject.activeSelf);
    }

    public void HideBgItemEquipped()
    {
        SetBgItemsActive(false);
    }

    public void ShowBgItemEquipped()
    {
        SetBgItemsActive(true);
    }

    private void SetBgItemsActive(bool active)
    {
        foreach (EquippableItem copy in equippedItems.Values.Where(copy => copy.name.StartsWith("bg_")))
        {
            copy.gameObject.SetActive(active);
        }
    }

    /// <summary>
    /// True when every worn item is in its correct place. Every item is asked, so each misplaced
    /// piece shines and shakes.
    /// </summary>
    public bool IsCorrectAllPuzzleGame()
    {
        bool allCorrect = true;
        foreach (EquippableItem copy in equippedItems.Values)
        {
            allCorrect &= copy.IsCorrectPuzzlePostion();
        }
        return allCorrect;
    }

    /// <summary>
    /// True when both dolls wear the same items by name; false when there is no other doll.
    /// </summary>
    public bool IsCorrectAllCompareGame(Doll other)
    {
        if (other == null)
        {
            return false;
        }
        return new HashSet<string>(equippedItems.Keys.Select(item => item.name))
            .SetEquals(other.equippedItems.Keys.Select(item => item.name));
    }

    /// <summary>
    /// The doll's prefab name (without "(Clone)"), its rotation, and for each worn item its name,
    /// world position, rotation and SpriteRenderer colour.
    /// </summary>
    public DollSave GetDollForSave()
    {
        DollSave save = new DollSave();
        save.dollName = name.Replace("(Clone)", string.Empty);
        save.rotation = transform.rotation;
        foreach (EquippableItem copy in equippedItems.Values)
        {
            DollItem item = new DollItem();
            item.position = copy.transform.position;
            item.rotation = copy.transform.rotation;
            item.color = copy.GetComponent<SpriteRenderer>().color;
            save.dollItems[copy.name] = item;
        }
        return save;
    }
}
