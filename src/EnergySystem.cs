using RTLTMPro;
using UnityEngine;

/// <summary>
/// The player's energy, saved, and its counter.
/// </summary>
public class EnergySystem : MonoBehaviour
{
    public int max = 5;
    public RTLTextMeshPro count_txt;

    public int hp
    {
        get { return PlayerPrefs.GetInt("Hp"); }
        set
        {
            PlayerPrefs.SetInt("Hp", value);
            count_txt.text = value.ToString();
        }
    }

    private void Awake()
    {
        GameManager.energySystem = this;
        count_txt.text = hp.ToString();
    }

    /// <summary>
    /// Adds energy up to max, or past it when _overMax.
    /// </summary>
    public void AddHp(int _count, bool _overMax)
    {
        hp = _overMax ? hp + _count : System.Math.Max(hp, System.Math.Min(hp + _count, max));
    }
}
