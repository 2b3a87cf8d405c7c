/*
 * Asset listing every ShopItem, loaded lazily from Resources through Instance. LoadItemStates
 * binds each item to its saved state and grants items that cost nothing. ClearUseCategory unmarks
 * the in-use skins of a category and notifies listeners.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "ShopItemInventory", menuName = "ShopItemInventory")]
public class ShopItemInventory : ScriptableObject
{
    public ShopItemSkin DefaultSkin;

    private static ShopItemInventory instance;
    public static ShopItemInventory Instance
    {
        get
        {
            if(instance == null)
            {
                // Loaded on first access and cached, so later calls reuse the same asset.
                instance = Resources.Load<ShopItemInventory>("ShopItemInventory");
            }
            return instance;
        }
    }
    public List<ShopItem> ShopItems;

    public Action OnCategoryUnUse;

    public void LoadItemStates()
    {
        foreach (ShopItem item in ShopItems)
        {
            item.Load();
            // A free item the player does not own yet gets one copy at load time.
            if (item.GetPrice() == 0 && item.GetInventoryCount() == 0)
            {
                item.FreePurchase();
            }
        }
    }

    public void ClearUseCategory(ShopItemUseCategory category)
    {
        bool cleared = false;
        foreach (var item in ShopItems)
        {
            if(item.ItemType == ShopItemType.Skin && item.UseCategory == category && item.InUse())
            {
                cleared = true;
                item.UnUse();
            }
        }

        // Listeners such as ShopDialog.UpdateButtons are notified only when at least one skin was
        // actually unused.
        if(cleared && OnCategoryUnUse != null)
        {
            OnCategoryUnUse();
        }
    }

    public ShopItem GetUsedItemInCategory(ShopItemUseCategory category)
    {
        foreach(var item in ShopItems)
        {
            if(item.UseCategory == category && item.InUse())
            {
                return item;
            }
        }
        return null;
    }

}
