/*
 * Asset data for one inventory item: its name, prefab and sprite.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Item", menuName = "Inventory/Item", order = 1)]
public class Item : ScriptableObject
{
    public string itemName;
    public GameObject prefab;
    public Sprite sprite;
}
