using GameAnalyticsSDK;
using RTLTMPro;
using UnityEngine;

namespace Dalsaza.system.Currency
{
    /// <summary>
    /// The player's saved currencies, each with its icon and the counter that shows it.
    /// </summary>
    public class CurrencyManager : MonoBehaviour
    {
        public static CurrencyManager Instance;
        public enum CurrencyName { Coin, Gem }

        public Sprite[] icons;              // one for each CurrencyName
        public RTLTextMeshPro[] counters;   // one for each CurrencyName

        [System.Serializable]
        public class CurrencyNeeded
        {
            public CurrencyName type;
            public int count;
            public Sprite GetSprite => Instance.icons[(int)type];
            public Vector3 GetPosShower => Instance.counters[(int)type].transform.position;
        }

        private void Awake()
        {
            Instance = this;
            for (int i = 0; i < counters.Length; i++)
                counters[i].text = PlayerPrefs.GetInt("Currency" + (CurrencyName)i).ToString();
        }

        public void AddCurrency(CurrencyNeeded _reward, string _category, string _item)
        {
            int count = PlayerPrefs.GetInt("Currency" + _reward.type) + _reward.count;
            PlayerPrefs.SetInt("Currency" + _reward.type, count);
            counters[(int)_reward.type].text = count.ToString();
            GameAnalytics.NewDesignEvent(_category + ":" + _item + ":" + _reward.type);
        }

        /// <summary>
        /// Flies the reward from _from to its counter first, and adds it when it lands.
        /// </summary>
        public void AddCurrency(CurrencyNeeded _reward, Vector3 _from, string _category, string _item)
        {
            GameManager.rewardShower.Show(_reward, _category, _item, _from, _reward.GetPosShower, 1);
        }
    }
}
