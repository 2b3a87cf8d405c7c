/// <summary>
/// What kind of shop item this is: a skin is owned once and used until another replaces it, an item is counted
/// </summary>
public enum ShopItemType
{
    Skin,
    Item
}
