/*
 * Controls one shop card. Init fills its icon, reward slots, price label and bestseller badge from
 * a ShopManager item, and wires the buy button to hand that same item to
 * ShopManager.Instance.Purchuse.
 */
using UnityEngine;
using RTLTMPro;
using Dalsaza.system.Currency;
using UnityEngine.UI;
using TMPro;



namespace Dalsaza.system.Shop
{
    public class ItemShopController : MonoBehaviour
    {
        public ButtonController buyBtn;
        public RTLTextMeshPro priceTxt;       
        public ItemSubShowerShop[] countRewardTxt;
        public Image icon;
        public Image iconMoney_img;
        public GameObject bestselling;
        public ShopManager.Item item;
        internal void Init(ShopManager.Item _item,Sprite _iconMoney)
        {
            item = _item;
            icon.sprite = _item.icon;

            int countCorrent = _item.reward.Length;
            // Slots beyond the item's reward count are hidden, and rewards beyond the slot count
            // are not shown.
            for (int i = 0; i < countRewardTxt.Length; i++)
            {
                if (i < countCorrent)
                    countRewardTxt[i].Init(_item.reward[i]);
                else
                    countRewardTxt[i].Hide();
            }

            // The price is divided by 100 in integer math, then by 10: a price of 150000 gives
            // 1500, then 150, shown as "150" with the fixed suffix.
            priceTxt.text = ((int)(float)_item.price / 100 / 10f).ToString()+" تومن";
            buyBtn.onClick = Buy;
            bestselling.SetActive(_item.Bestselling);
            iconMoney_img.sprite = _iconMoney;
            icon.SetNativeSize();
        }      
        public void Buy()
        {
            print("Buy");
            ShopManager.Instance.Purchuse(item);
        }
     
       

    }

}
