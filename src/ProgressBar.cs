using Dalsaza.system.Currency;
using RTLTMPro;
using UnityEngine;

/// <summary>
/// A bar of 0 to 100 percent, with the reward that it leads to.
/// </summary>
public class ProgressBar : MonoBehaviour
{
    public RTLTextMeshPro value_txt;
    public CurrencyGroupShower_Item rewardShower;

    public void Init(CurrencyManager.CurrencyNeeded _reward)
    {
        rewardShower.Show(_reward);
    }

    public void UpdateValue(float _percent)
    {
        value_txt.text = _percent.ToString("0") + "%";
    }
}
