using Dalsaza.system.Currency;
using UnityEngine;

/// <summary>
/// The game's settings: the colours, the reward, the power-up times and the level lists.
/// </summary>
[CreateAssetMenu(menuName = "Config", fileName = "Config")]
public class Config : ScriptableObject
{
    public Sprite[] sprites;        // one for each colour id
    public Sprite[] srBottle;       // a finished bottle of each colour, as it flies to its target
    public Sprite srExtraTime;
    public CurrencyManager.CurrencyNeeded firstReward;
    public float timeExtraChance;
    public float timeExtraBooster;
    public float freezeTimePowerUp_02;
    public LevelData[] startetLevel;
    public LevelData[] levels;
}
