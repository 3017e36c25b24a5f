using UnityEngine;

public static class DropItemSpawner
{
    /// <summary>
    /// The drop starts inactive; the dropper places and shows it.
    /// </summary>
    public static DropItem MakeDropItem(Item item, int lineIndex)
    {
        DropItem dropItem = Object.Instantiate(Resources.Load<DropItem>("Prefab/Play/DropItem"));
        dropItem.Set(item, lineIndex);
        return dropItem;
    }
}
