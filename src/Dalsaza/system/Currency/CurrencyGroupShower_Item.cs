namespace Dalsaza.system.Currency
{
    /// <summary>
    /// A reward line outside the shop; it shows a reward as a shop line does.
    /// </summary>
    public class CurrencyGroupShower_Item : Shop.ItemSubShowerShop
    {
        public void Show(CurrencyManager.CurrencyNeeded _reward)
        {
            Init(_reward);
        }
    }
}
