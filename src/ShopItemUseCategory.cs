/// <summary>
/// Category of item. Player can only use 1 item in a category other than None at a time
/// </summary>
public enum ShopItemUseCategory
{
    None,
    PlayerSkin
}
