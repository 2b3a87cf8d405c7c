using System;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;

/// <summary>
/// Asset describing one shop entry. Per-player state is looked up by the asset name, so renaming
/// the asset disconnects it from saved data.
/// </summary>
[CreateAssetMenu(fileName = "ShopItem", menuName = "ShopItem")]
public class ShopItem : ScriptableObject
{
    /// <summary>
    /// The player visible name of the item
    /// </summary>
    public LocalizedString ItemName;
    /// <summary>
    /// The player visible description of this item
    /// </summary>
    public LocalizedString ItemDescription;
    /// <summary>
    /// Can this item be used or only purchased
    /// </summary>
    public ShopItemType ItemType;
    /// <summary>
    /// Category of item. Player can only have 1 item in category at a time
    /// </summary>
    public ShopItemUseCategory UseCategory;
    /// <summary>
    /// The default starting price of the shop item. Price will go up with each purchase if multiplier is set
    /// </summary>
    public int StartPrice = 10;
    /// <summary>
    /// the item that represents the item for in game purchasing
    /// </summary>
    public Sprite ItemIcon;
    /// <summary>
    /// The multiplier that gives a price increase with each item purchase. Set to 0 to not have multiplier. 0 by default.
    /// </summary>
    public float PriceMultiplier;
    /// <summary>
    /// How many items of this type can the player own at any given time
    /// </summary>
    public int MaxItems = 1;
    /// <summary>
    /// if item is a real money item, this is the productId in Store
    /// </summary>
    public string StoreProductId = string.Empty;

    private Action<bool> m_OnPurchase;

    private InventoryItemState m_State;

	public InventoryItemState GetState()
    {
        return m_State;
    }

    /// <summary>
    /// Until this runs m_State is null, so the count reads 0 and the item counts as unowned.
    /// </summary>
    public void Load()
    {
        // get the inventory item state of this item from player data
        m_State = Player.Instance.GetInventoryItemState(name);
    }

    /// <summary>
    /// This returns the current asking price for the item
    /// </summary>
    /// <returns></returns>
    public int GetPrice()
    {
        // The multiplier applies only above 1. Values from 0 to 1 give the flat price. Example:
        // start 10, multiplier 1.5, two owned, global multiplier 1 gives ceil(22.5) = 23.
        if(PriceMultiplier > 1)
        {
            return (Mathf.CeilToInt(StartPrice * Mathf.Pow(PriceMultiplier, GetInventoryCount()) * GameValues.GlobalPriceMultiplier));
        }
        else
        {
            return Mathf.CeilToInt(StartPrice * GameValues.GlobalPriceMultiplier);
        }
    }

    public string GetPriceString()
    {
        if(IsRealMoneyPurchase())
        {
            return StoreManager.GetPrice(StoreProductId);
        }
        else
        {
            return GetPrice().ToString();
        }
    }

    /// <summary>
    /// Returns 0 if never purchased previously, ItemCount otherwise
    /// </summary>
    /// <returns></returns>
    public int GetInventoryCount()
    {
        if (GetState() != null)
        {
            return GetState().ItemCount;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Return true if player has the maximum amount of this item
    /// </summary>
    /// <returns></returns>
    public bool IsFull()
    {
        return GetInventoryCount() >= MaxItems;
    }

    /// <summary>
    /// Tells if this item is only purchasable with real money. Either true or false
    /// </summary>
    /// <returns></returns>
    public bool IsRealMoneyPurchase()
    {
        return StoreProductId != string.Empty;
    }

    /// <summary>
    /// Purchases the item if player has enough coins and max item count not reached. Reports through the callback if purchase was successful
    /// </summary>
    public void Purchase(Action<bool> callback)
    {
        bool result = false;
        m_OnPurchase = callback;

        if (MaxItems > GetInventoryCount())
        {
            if(IsRealMoneyPurchase())
            {
                // When the store confirms a new product, ProcessPurchase calls OnPurchase
                // directly. That call removes this handler before PurchaseCallbacks fires, so the
                // count rises only once.
                Base.StoreManager.PurchaseCallbacks += OnPurchase;
                Base.StoreManager.BuyProductID(StoreProductId);
                return;
            }
            else
            {
                var price = GetPrice();
                // A false result from RemoveCoins is reported as a failed purchase.
                result = Player.Instance.RemoveCoins(price);
                if (result)
                {
                    // purchased
                    OnPurchase(true);
                    return;
                }
            }
        }
        OnPurchase(false);
    }

    public void OnPurchase(bool success)
    {
        if(IsRealMoneyPurchase())
        {
            Base.StoreManager.PurchaseCallbacks -= OnPurchase;
        }

        if (success)
        {
            // the paid price, before the count raises it
            string price = GetPriceString();

            // if the item state is null this is the first time we're purchasing the item
            if (GetState() == null)
            {
                // create a save item data
                m_State = Player.Instance.SaveNewInventoryItemState(name);
            }
            m_State.ItemCount++;

            GameAnalytics.TrackCustomEvent("ItemPurchase", new Dictionary<string, object>
            {
                {"key", name },
                {"price", price },
                {"count", m_State.ItemCount }
            });
        }

        // The callback is cleared after use, so a later store event cannot reach a button from an
        // earlier purchase.
        if (m_OnPurchase != null)
        {
            m_OnPurchase(success);
        }
        m_OnPurchase = null;
    }

    /// <summary>
    /// This adds the item to players inventory without cost. Only performs actions on free items. should only be called after load
    /// </summary>
    public void FreePurchase()
    {
        if(MaxItems > GetInventoryCount())
        {
            if(GetPrice() == 0 && StoreProductId == string.Empty)
            {
                // free item
                if (GetState() == null)
                {
                    // create a save item data
                    m_State = Player.Instance.SaveNewInventoryItemState(name);
                }
                m_State.ItemCount++;
            }
        }
    }

    /// <summary>
    /// If category is not None, player can only use 1 item from the same category at a time
    /// </summary>
    /// <returns></returns>
    public bool IsSingleUseCategory()
    {
        return UseCategory != ShopItemUseCategory.None;
    }
    /// <summary>
    /// If can be purchased already. This is true by default
    /// </summary>
    /// <returns></returns>
    public bool Purchasable()
    {
        int inventoryCount = GetInventoryCount();
        // A skin can be bought only once, whatever MaxItems says.
        if ((ItemType == ShopItemType.Skin && inventoryCount > 0) || MaxItems <= inventoryCount)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Is this item being used currently. Always returns false if the player doesn't own the item
    /// </summary>
    /// <returns></returns>
    public bool InUse()
    {
        if(GetState() != null)
        {
            return GetState().Used;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Is this item able to be used or not
    /// </summary>
    /// <returns></returns>
    public bool Usable()
    {
        // Only Skin and Item types can ever be used, and only while at least one is owned.
        if(ItemType == ShopItemType.Skin || ItemType == ShopItemType.Item)
        {
            return GetInventoryCount() > 0;
        }
        return false;
    }

    public void UnUse()
    {
        if(GetState() != null && m_State.Used)
        {
            // unuse
            m_State.Used = false;
        }
    }
    /// <summary>
    /// performs a use action of the item. returns true when action is performed or false otherwise.
    /// </summary>
    /// <returns></returns>
    public bool Use()
    {
        if (Usable())
        {
            // Non-skin items go straight to OnUse and the count is not changed here, so any
            // consumption has to happen in OnUse.
            if(ItemType == ShopItemType.Skin)
            {
                // skins dont get used up
                if (m_State.Used)
                {
                    return false;
                }
                else
                {
                    // use property is not already true

                    if (UseCategory != ShopItemUseCategory.None)
                    {
                        // clear previous item from inventory
                        ShopItemInventory.Instance.ClearUseCategory(UseCategory);
                    }

                    m_State.Used = true;
                }
            }

            GameAnalytics.TrackCustomEvent("ItemUsed", new Dictionary<string, object>
            {
                {"key", name }
            });

            // upon successfull use, modify any settings as needed
            OnUse();
            return true;
        }
        else
        {
            // it's not usable. Item doesn't exist at the moment
            return false;
        }
    }

    public virtual void OnUse()
    {
        // to be defined in subclasses
    }

}
