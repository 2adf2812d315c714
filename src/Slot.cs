using UnityEngine;

/// <summary>
/// A place on the doll that an item needs, such as hair or top. Slots are compared only by
/// identity: two items that need the same slot asset cannot be worn together.
/// </summary>
public class Slot : ScriptableObject
{
}
