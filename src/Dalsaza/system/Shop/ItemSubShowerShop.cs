/*
 * Shows one reward as its currency icon and count: Init turns the line on and fills both from a
 * CurrencyNeeded, and Hide turns it off until the next Init.
 */
using Dalsaza.system.Currency;
using RTLTMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Dalsaza.system.Shop
{
    /// <summary>
    /// One reward line: the currency's icon and the count.
    /// </summary>
    public class ItemSubShowerShop : MonoBehaviour
    {
        public Image icon;
        public RTLTextMeshPro count_txt;

        public void Init(CurrencyManager.CurrencyNeeded _reward)
        {
            gameObject.SetActive(true);
            // GetSprite reads CurrencyManager.Instance, so that manager's Awake must have run
            // first.
            icon.sprite = _reward.GetSprite;
            count_txt.text = _reward.count.ToString();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
