/*
 * Holds an icon and a possibly empty list of items treated as one group.
 */
using UnityEngine;

public class EquippableItemGroup : CheckedMonoBehaviour
{
	public Sprite icon;
	[CanBeEmpty]
	public EquippableItem[] items;
}
