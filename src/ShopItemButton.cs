using UnityEngine;
using TMPro;
using UnityEngine.UI;
using I2.Loc;
using DG.Tweening;

public class ShopItemButton : MonoBehaviour
{
    public TextMeshProUGUI ItemNameText;
    public TextMeshProUGUI ItemDescriptionText;
    public Image ItemIconImage;
    public TextMeshProUGUI ItemPriceText;
    public AudioClip PurchaseAudioClip;
    public AudioClip UnableAudioClip;
    public AudioClip UseAudioClip;
    public ParticleSystem PurchaseParticles;
    public RectTransform PriceTag;
    public Image CheckMark;
    public Image CountLabel;
    public TextMeshProUGUI CountText;
    public TextMeshProUGUI RealMoneyPriceTag;

    private ShopItem m_Item;

    /// <summary>
    /// sets the internal reference to the item and updates the UI
    /// </summary>
    /// <param name="item"></param>
    public void SetShopItem(ShopItem item)
    {
        m_Item = item;
        UpdateUI();
    }

    public void UpdateUI()
    {
        // The Unity null check means nothing is drawn before SetShopItem.
        if (m_Item)
        {
            ItemNameText.text = m_Item.ItemName;
            ItemDescriptionText.text = m_Item.ItemDescription;
            ItemIconImage.sprite = m_Item.ItemIcon;
            ItemPriceText.text = m_Item.GetPrice().ToString();
            CountText.text = m_Item.GetInventoryCount().ToString();
            // Both price tags hide once the item can't be bought. The coin tag and the store tag
            // never show together.
            PriceTag.gameObject.SetActive(m_Item.Purchasable() && m_Item.IsRealMoneyPurchase() == false);
            RealMoneyPriceTag.gameObject.SetActive(m_Item.Purchasable() && m_Item.IsRealMoneyPurchase());
            CheckMark.gameObject.SetActive(m_Item.InUse());
            // The count badge appears only for stackable non-skin items that are owned.
            CountLabel.gameObject.SetActive(m_Item.ItemType != ShopItemType.Skin && m_Item.MaxItems > 1 && m_Item.GetInventoryCount() > 0);
            if(m_Item.IsRealMoneyPurchase())
            {
                RealMoneyPriceTag.text = m_Item.GetPriceString();
                // Must match the fallback text of StoreManager.GetPrice. A hidden button is never
                // reactivated here.
                if(RealMoneyPriceTag.text == "unavailable")
                {
                    gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Provides the UI with initial interaction to the shop item. Button can be clicked to get an item or use it
    /// </summary>
    public void OnButtonClick()
    {

        // A click buys while the item is purchasable and uses it afterwards.
        if (m_Item.Purchasable())
        {
            // try to purchase item for button action
            m_Item.Purchase(OnPurchase);
        }
        else
        {
            // item can no longer be purchased. Try to use it
            if (m_Item.Usable())
            {
                if (m_Item.Use())
                {
                    AudioManager.Instance.EffectsSource.PlayOneShot(UseAudioClip);
                    UpdateUI();
                }
            }
        }
    }

    /// <summary>
    /// For real-money items this can run later, from the store callback.
    /// </summary>
    void OnPurchase(bool success)
    {
        if (success)
        {
            AudioManager.Instance.EffectsSource.PlayOneShot(PurchaseAudioClip);
            PurchaseParticles.Play();
            
            // skins get used immediately on purchase. Items do not
            if(m_Item.ItemType == ShopItemType.Skin)
            {
                // Using the skin clears the other used skins in its category.
                m_Item.Use();
            }
            
            UpdateUI();
        }
        else
        {
            // Failure feedback plays only when a clip is assigned. The tag pulses to 1.2 over 0.15
            // s and back over 0.15 s.
            if(UnableAudioClip)
            {
                AudioManager.Instance.EffectsSource.PlayOneShot(UnableAudioClip);

                DOTween.Sequence().Append(PriceTag.DOScale(1.2f, .15f).SetEase(Ease.InSine)).Append(PriceTag.DOScale(1, .15f).SetEase(Ease.OutSine));
            }
        }
    }

}
