/*
 * Shop screen that, on its first opening, clones one ShopItemButton per entry in
 * ShopItemInventory.ShopItems and on later openings only refreshes them. The banner ad is hidden
 * while the shop is open.
 */
using System.Collections.Generic;
using UnityEngine;
public class ShopDialog : Dialog
{
    public ShopItemButton ShopItemTemplate;

    private List<ShopItemButton> m_ShopButtons;

    private void Start()
    {
        // When a use category is cleared, every button refreshes so the checkmark moves to the
        // skin now in use.
        ShopItemInventory.Instance.OnCategoryUnUse += UpdateButtons;
    }

    public override void OpenDialog()
    {
        base.OpenDialog();
        Base.AdManager.HideBanner();

        GameAnalytics.TrackCustomEvent("ShopOpen");

        if (m_ShopButtons == null)
        {
            InitializeShopItemButtons();
        }
        else
        {
            UpdateButtons();
        }
    }

    void InitializeShopItemButtons()
    {
        m_ShopButtons = new List<ShopItemButton>();

        foreach(ShopItem item in ShopItemInventory.Instance.ShopItems)
        {
            var buttonObject = Instantiate(ShopItemTemplate, ShopItemTemplate.transform.parent);
            ShopItemButton itemButton = buttonObject.GetComponent<ShopItemButton>();
            itemButton.SetShopItem(item);

            m_ShopButtons.Add(itemButton);
        }

        // Clones copy the template's active state, so the template is hidden only after cloning,
        // which keeps the clones visible.
        ShopItemTemplate.gameObject.SetActive(false);
    }

    void UpdateButtons()
    {
        foreach(var shopButton in m_ShopButtons)
        {
            shopButton.UpdateUI();
        }
    }

    public void OnCloseClick()
    {
        Base.AdManager.ShowBanner();
        CloseDialog();
    }
}
