/*
 * Shop page that builds its item cards on Show, connects to the Bazaar Poolakey payment service
 * and runs in-app purchases. Purchuse(Item) buys a listed pack; once the purchase is consumed, it
 * records a business event and grants the pack's rewards. Purchuse(string, UnityAction) buys a
 * package by name and invokes the callback instead. The buyItem flag and the stored item or action
 * tell OnConsumeComlete which kind of purchase is pending. In the editor both paths skip the store
 * and act at once.
 */
using UnityEngine;
using Bazaar.Poolakey.Data;
using Bazaar.Poolakey;
using System.Collections.Generic;
using System;
using UnityEngine.Events;
using Dalsaza.system.Currency;
using CodeStage.AntiCheat.ObscuredTypes;
using GameAnalyticsSDK;

namespace Dalsaza.system.Shop
{
    public class ShopManager : PageStructure
    {
        private enum StoreType { CafeBazaar, Myket, PlayStore, Telegram }
        /// <summary>
        /// Only its name is used, sent as a design event on Start.
        /// </summary>
        [SerializeField] StoreType storeType;
        /// <summary>
        /// Assigned only in Init, so it stays null until the page has been initialised.
        /// </summary>
        public static ShopManager Instance;
        public Item[] items;
        public Sprite telegramIcon;
        public Sprite rialIcon;
        public ButtonController back_btn;
        bool initMyket = false;
        [System.Serializable]
        public class Item
        {
            public string name;
            public Sprite icon;
            /// <summary>
            /// Obscured types from the anti-cheat library keep the price values masked in memory.
            /// </summary>
            public ObscuredFloat price;
            public ObscuredInt priceTelegram;
            public CurrencyManager.CurrencyNeeded[] reward;
            /// <summary>
            /// The card that shows this item; its position is where reward effects start.
            /// </summary>
            public ItemShopController item;
            public bool Bestselling;
            public void Init(Sprite _sprite)
            {                
                item.Init(this,_sprite);
            }
        }

        public override void Init()
        {
            base.Init();
            back_btn.onClick = Hide;
            GameManager.shop = this;
            // Show runs Init each time, so the cards are refilled on every opening, all with the
            // rial currency icon.
            for (int i = 0; i < items.Length; i++)
            {                
                items[i].Init(rialIcon);
            }
            Instance = this;

        }
        private void Awake()
        {
        }
        public void Start()
        {
            GameAnalytics.NewDesignEvent(storeType.ToString());
        }
        public override void Show()
        {
            Init();
            base.Show();
            StartMarket();
        }
        public void StartMarket()
        {
            // Create a payment instance using default payment configuration.
            PaymentConfiguration config = new PaymentConfiguration(SecurityCheck.Enable(bazzarKey));

            // Each Show creates a new Payment and connects it; OnPaymentConnect does nothing with
            // the connection result.
            payment = new Payment(config);
            payment.Connect(OnPaymentConnect);
        }
        public void AddReward(Item _rewards,string _category,string _item)
        {           
            // The count picks how many reward icons fly from the card: above 10000 gives 20, above
            // 1000 gives 10, above 100 gives 6, above 10 gives 4, above 5 gives 2, else 1. For
            // example, 250 coins shows 6.
            for (int i = 0; i < _rewards.reward.Length; i++)
            {
                if (_rewards.reward[i].count > 10000)
                {
                    GameManager.rewardShower.Show(_rewards.reward[i], _category, _item, _rewards.item.transform.position, _rewards.reward[i].GetPosShower, 20);
                }
                else if (_rewards.reward[i].count > 1000)
                {
                    GameManager.rewardShower.Show(_rewards.reward[i], _category, _item, _rewards.item.transform.position, _rewards.reward[i].GetPosShower, 10);
                }
                else if (_rewards.reward[i].count > 100)
                {
                    GameManager.rewardShower.Show(_rewards.reward[i], _category, _item, _rewards.item.transform.position, _rewards.reward[i].GetPosShower, 6);
                }
                else if (_rewards.reward[i].count > 10)
                {
                    GameManager.rewardShower.Show(_rewards.reward[i], _category, _item, _rewards.item.transform.position, _rewards.reward[i].GetPosShower, 4);
                }
                else if (_rewards.reward[i].count > 5)
                {
                    GameManager.rewardShower.Show(_rewards.reward[i], _category, _item, _rewards.item.transform.position, _rewards.reward[i].GetPosShower, 2);
                }
                else  {
                    GameManager.rewardShower.Show(_rewards.reward[i], _category, _item, _rewards.item.transform.position, _rewards.reward[i].GetPosShower, 1);
                }

                print(JsonUtility.ToJson(_rewards.reward[i]));
            }   
            
        }
        public void Purchuse(Item _item)
        {
            // Marks this as an item purchase, so OnConsumeComlete grants rewards rather than
            // calling a stored action.
            buyItem = true;
            print("Purchuse");

            if (Application.isEditor)
            {
                // In the editor the store is skipped and rewards are granted at once with empty
                // category strings.
                AddReward(_item,"", "");
                return;
            }
            print(_item);
            // Completion goes to OnPuschaseComplete, which consumes the purchase before any reward
            // is granted.
            payment.Purchase(_item.name, SKUDetails.Type.inApp, OnPuschaseStart, OnPuschaseComplete, "PAYLOAD", null);

            // OnConsumeComlete reads this stored item later to report the sale and grant its
            // rewards.
            item = _item;
        }
        Item item;
        public bool buyItem;
        UnityAction action;
        string package;
        public bool active = false;
        public void StopMarket()
        {
            active = false;
        }
        private Payment payment;
        public string bazzarKey = "YOUR_BAZAAR_RSA_PUBLIC_KEY";
        public string myketKey = "YOUR_MYKET_RSA_PUBLIC_KEY";

        private void OnApplicationQuit()
        {
            // Payment is created only by StartMarket, so it is null if the shop was never shown.
            if (payment!=null)
                payment.Disconnect();
        }
        #region //Bazzar
      
        private void OnPaymentConnect(Bazaar.Data.Result<bool> result)
        {
          
        }

        private void OnReceiveSkuDetails(Bazaar.Data.Result<List<SKUDetails>> result)
        {
            Debug.Log(result.message + ", " + result.stackTrace);
            if (result.status == Bazaar.Data.Status.SUCCESS)
            {
                foreach (var sku in result.data)
                {
                    Debug.Log(sku.ToString());
                }
                
            }
        }

        private void OnPuschaseStart(Bazaar.Data.Result<PurchaseInfo> result)
        {

        }
        private void OnPuschaseComplete(Bazaar.Data.Result<PurchaseInfo> result)
        {
            if (result.status == Bazaar.Data.Status.SUCCESS)
            {
                Debug.Log(result.data.ToString());
                // Consuming the purchase lets the same product be bought again; rewards wait for
                // the consume result.
                payment.Consume(result.data.purchaseToken, OnConsumeComlete);

            }
        }
        private string[] ChangeFile(string[] data, string _findString, string _replaceString)
        {
            // findLine stays -1, so the loop checks every line and replaces each one containing
            // _findString, changing the passed array in place.
            int findLine = -1;
            for (int i = 0; i < data.Length && findLine == -1; i++)
            {
                if (data[i].Contains(_findString))
                {
                    data[i] = _replaceString;
                }
            }
            return data;
        }
        private void OnConsumeComlete(Bazaar.Data.Result<bool> result)
        {
            if (result.status == Bazaar.Data.Status.SUCCESS)
            {

                // A package purchase (buyItem false) only runs its stored callback.
                if (!buyItem)
                {
                    action.Invoke();
                    return;
                }
              
                 // Records the sale with the price cast to int under the USD currency code, then
                 // grants the pack's rewards under the "Shop" category.
                 GameAnalytics.NewBusinessEvent("USD", (int)item.price, "Gem Pack", item.name, "Game Play");
               AddReward(item, "Shop", "");

            }
            print("-------------------------");
            print(result);
        }
        #endregion


        #region//myket
        public override void UpdateAction(GameManager.State _state)
        {
            base.UpdateAction(_state);

        }
        public void Purchuse(string _package, UnityAction _action)
        {
            package = _package;
            // buyItem false routes the consume result to _action instead of to item rewards.
            buyItem = false;
            action = _action;
            print("Purchuse");

            if (Application.isEditor)
            {
                // In the editor the callback runs straight away without touching the store.
                _action.Invoke();
                return;
            }
            print(_package);
            payment.Purchase(_package, SKUDetails.Type.inApp, OnPuschaseStart, OnPuschaseComplete, "PAYLOAD", null);

        }
        #endregion
        /// <summary>
        /// Hiding clears active; the payment connection is closed only when the application quits.
        /// </summary>
        public override void Hide()
        {
            base.Hide();
            StopMarket();
        }
    }
}
