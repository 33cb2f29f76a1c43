using Dalsaza.system.Currency;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The win or the game-over panel: it shows the reward, and its claim button closes it.
/// </summary>
public class RewardPanel : MonoBehaviour
{
    public bool lose;
    public GameObject root;
    public CurrencyGroupShower_Item rewardShower;
    public ButtonController claim_btn;

    private void Awake()
    {
        if (lose) GameManager.gameOver = this;
        else GameManager.win = this;
        root.SetActive(false);
    }

    public void Show(CurrencyManager.CurrencyNeeded _reward, UnityAction<bool> _onClose)
    {
        root.SetActive(true);
        rewardShower.Show(_reward);
        claim_btn.onClick = () =>
        {
            root.SetActive(false);
            _onClose(false);
        };
    }
}
