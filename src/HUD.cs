/*
 * Holds the references that a level's display is driven through: Awake readies the target pool,
 * and the setters write the timer text and bar and switch the timer and freeze panels on or off.
 */
using Dalsaza.Tool.ObjectPool;
using RTLTMPro;
using UnityEngine;

/// <summary>
/// A level's heads-up display: targets, timer, progress bar and the power-up buttons.
/// </summary>
public class HUD : MonoBehaviour
{
    public ObjectPool<TargetShower> poolTarget;
    public GameObject timer;
    public RTLTextMeshPro timer_txt;
    public ProgressBar timerBar;
    public GameObject freez;
    public ProgressBar progressBar;
    public ButtonController powerUp_01;
    public ButtonController powerUp_02;

    private void Awake()
    {
        poolTarget.Init();
    }

    public void SetTimer(int _seconds, float _fraction)
    {
        // Whole minutes, then seconds padded to two digits: 125 gives "2:05" and 600 gives
        // "10:00".
        timer_txt.text = _seconds / 60 + ":" + (_seconds % 60).ToString("00");
        // The bar takes a percent, so a fraction of 0.5 shows "50%".
        timerBar.UpdateValue(_fraction * 100);
    }

    public void SetStateTimer(bool _state)
    {
        timer.SetActive(_state);
    }

    public void SetFreezTime(bool _state)
    {
        freez.SetActive(_state);
    }
}
