/*
 * Moves reward icons taken from a pool along a straight line and runs a callback once they land.
 * The currency overload's callback is CurrencyManager.AddCurrency, so the reward is saved and its
 * counter updated only after the flight ends. The icons move on unscaled time, so they still fly
 * while time is scaled down or stopped. Because the flight is a coroutine on this object, turning
 * it off midway stops the callback from ever running.
 */
using System.Collections;
using System.Collections.Generic;
using Dalsaza.system.Currency;
using Dalsaza.Tool.ObjectPool;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Flies reward icons from one point to another and calls back when they land.
/// </summary>
public class RewardShower : MonoBehaviour
{
    public ObjectPool<FlyIcon> pool;
    public float time = 0.3f;

    private void Awake()
    {
        GameManager.rewardShower = this;
        // Fly takes icons from this pool, so it must be readied before any Show.
        pool.Init();
    }

    public void Show(Sprite _sprite, string _category, string _item, Vector3 _from, Vector3 _to, int _count, UnityAction _onEnd)
    {
        StartCoroutine(Fly(_sprite, _from, _to, _count, _onEnd));
    }

    /// <summary>
    /// Flies the reward's icon to _to, then adds the reward.
    /// </summary>
    public void Show(CurrencyManager.CurrencyNeeded _reward, string _category, string _item, Vector3 _from, Vector3 _to, int _count)
    {
        Show(_reward.GetSprite, _category, _item, _from, _to, _count, () => CurrencyManager.Instance.AddCurrency(_reward, _category, _item));
    }

    IEnumerator Fly(Sprite _sprite, Vector3 _from, Vector3 _to, int _count, UnityAction _onEnd)
    {
        List<FlyIcon> icons = new List<FlyIcon>();
        for (int i = 0; i < _count; i++)
        {
            icons.Add(pool.EmptyObject);
            icons[i].gameObject.SetActive(true);
            icons[i].img.sprite = _sprite;
        }
        // t grows by the unscaled frame time: with time 0.3 and frames of 0.02, the icons take
        // about 15 frames and the last lerp is just short of _to before they are hidden.
        for (float t = 0; t < time; t += Time.unscaledDeltaTime)
        {
            foreach (FlyIcon item in icons) item.transform.position = Vector3.Lerp(_from, _to, t / time);
            yield return null;
        }
        foreach (FlyIcon item in icons) item.Hide();
        // The callback runs after the icons are hidden; with _count 0 no icon shows, but it still
        // runs once the time has passed.
        if (_onEnd != null) _onEnd();
    }
}
