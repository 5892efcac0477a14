/*
 * Loads the ItemById asset from Resources on every property access.
 */
using UnityEngine;

public static class DataBases
{
    public static ItemById ItemById => Resources.Load<ItemById>("DataBases/ItemById");
}
