/*
 * Models a tube that holds a stack of integer color ids, with the last list entry as the top, and
 * animates pours between tubes. Peek reports the top run of one color, Pop removes entries from
 * the top and Push appends them. The lists change at once, while the PopShower and PushShower
 * coroutines play the move, tilt and fill over several seconds. LateUpdate eases the child
 * transform toward the targets those coroutines set. Once a full tube holds a single color and its
 * animations have finished, ChekFull marks it ended, plays effects and later reports it to
 * GamePlay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dalsaza;
using Dalsaza.Helper.Singleton;
using Dalsaza.Tool.ObjectPool;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering;

public class Bottle : MonoBehaviour, ObjectPoolInterface
{
    #region Variables

    //--------------------------------------------------
    public List<int> stack = new List<int>();
    public List<int> filled = new List<int>();


    public bool hideItem;
    //--------------------------------------------------
    public Animator ani;
    public Transform child;
    GamePlay level;
    /// <summary>
    /// Set while a pour or fill animation runs on this tube. While it is true, ChekPop will not let
    /// the tube be picked as a source.
    /// </summary>
    public bool isWorking;
    public bool isFull;
    /// <summary>
    /// Once true, Select and ChekPush refuse the tube, so a completed tube can't be chosen or
    /// filled again.
    /// </summary>
    public bool isEnd;
    BoxCollider2D box;
    /// <summary>
    /// There is one slot graphic per stack position, index 0 at the bottom. UpdateItem walks
    /// indexes up to capecity - 1.
    /// </summary>
    public ColorShower[] showers;
    public Config[] configs;
    [Header("Show Config")]
    public float timeMove = 2;
    public float timeFill = 2;
    public LerpFloat degree = new LerpFloat();
    public LerpVector3 pos = new LerpVector3();
    public SortingGroup sorting;

    public Vector2 leftPos = new Vector2(-1, 1);
    public Vector2 rigthPos = new Vector2(1, 1);
    private Vector3 rotation = Vector3.zero;
    public SpriteRenderer droperShower;
    /// <summary>
    /// Picks the pour pose from the fill level. With 3 entries it returns configs[2], and an empty
    /// tube falls back to configs[0].
    /// </summary>
    public Config nowConfig
    {
        get
        {
            if (LastIndex == 0)
                return configs[0];
            return configs[LastIndex - 1];
        }
    }
    public bool isEmpty => LastIndex == 0;
    #endregion


    #region Action

    //--------------------------------------------------
    public void Init(GamePlay _manager, int[] _colors, bool _hide)
    {

        gameObject.SetActive(true);
        box = GetComponent<BoxCollider2D>();
        hideItem = _hide;
        level = _manager;
        stack.Clear();
        stack.AddRange(_colors);
        isFull = isWorking = false;
        // Both counters reset here, so the ChekFull call below treats the tube as idle. A tube
        // handed a full single-color stack is marked ended right away.
        counter = working = 0;
        isEnd = false;
        ChekFull();
        UpdateItem();
        sorting.sortingOrder = 0;
        ResetPos();
        droperShower.gameObject.SetActive(false);
    }

    /// <summary>
    /// Advances both tweens every frame. The angle tween has no active flag, but Mathf.Lerp clamps,
    /// so it holds its target once time runs out.
    /// </summary>
    void LateUpdate()
    {
        pos.Calculate();
        child.position = pos.nowValue;
        degree.Calculate();
        SetDegree(degree.nowValue);
    }
    //--------------------------------------------------
    public int LastIndex => stack.Count;
    /// <summary>
    /// Returns false for an ended tube. Otherwise it toggles the animator flag and raises the
    /// sorting order to 120 while selected, so the tube draws above the others.
    /// </summary>
    public bool Select(bool _state = true)
    {

        if (isEnd)
            return false;

        ani.SetBool("Select", _state);
        if (_state)
        {
            sorting.sortingOrder = 120;
            Singleton<TutorialManager>.Instance.Next(SpecialData.Tutorial.Show);
        }
        else
        {
            sorting.sortingOrder = 0;
        }
        Singleton<Dalsaza.Client.Sound.SoundController>.Instance.Play(SpecialData.Sound.Sfx.ClickBottle);
        return true;
    }

    //--------------------------------------------------
    public bool ChekPop(Vector2 _pos)
    {
        // A tube in the middle of an animation can't be picked up, but ChekPush still lets it
        // receive.
        if (isWorking) return false;
        return box.OverlapPoint(_pos);
    }

    //--------------------------------------------------
    public bool ChekPush(Vector2 _pos)
    {
        if (isEnd) return false;
        return box.OverlapPoint(_pos);
    }
    public void HideDroped()
    {
        droperShower.gameObject.SetActive(false);
    }

    public void ShowDroped(int _clr)
    {
        droperShower.gameObject.SetActive(true);
        droperShower.sprite = level.GetSprite(_clr);
    }

    public void FalseClick()
    {
        ani.Play("False");
    }
    //--------------------------------------------------
    public int Push((int, int) _item, Bottle _target)
    {

        if (isFull)
            return 0;
        if (LastIndex == 0)
        {
            // The animation gets the count before the list grows, since PushShower fills slots
            // from that index upward.
            StartCoroutine(PushShower(_item, LastIndex));
            for (int i = 0; i < _item.Item2; i++)
            {
                stack.Add(_item.Item1);
            }
            return _item.Item2;
        }

        //--------------------
        (int, int) last = Peek();
        if (_item.Item1 == last.Item1)
        {
            if (LastIndex + _item.Item2 <= level.capecity)
            {
                StartCoroutine(PushShower(_item, LastIndex));
                for (int i = 0; i < _item.Item2; i++)
                {
                    stack.Add(_item.Item1);
                }
                return _item.Item2;
            }
            else
            {
                if (!isFull)
                {
                    _item.Item2 = level.capecity - LastIndex;
                    StartCoroutine(PushShower(_item, LastIndex));
                    for (int i = 0; i < _item.Item2; i++)
                    {
                        stack.Add(_item.Item1);
                    }
                    return _item.Item2;
                }
                return 0;
            }
        }
        return 0;
    }
    //--------------------------------------------------
    //--------------------------------------------------
    public (int, int) Peek()
    {
        // For example, stack [1,3,3] gives (3,2). An empty tube gives (0,0).
        if (LastIndex == 0)
            return (0, 0);
        return (stack[LastIndex - 1], CountRepititve());
    }
    public int LastColor()
    {
        if (LastIndex == 0)
            return -1;
        return stack[LastIndex - 1];
    }
    /// <summary>
    /// Counts down from the top until the color changes. An empty tube returns 0, because the loop
    /// never runs.
    /// </summary>
    public int CountRepititve()
    {
        int counter = 0;
        int last = LastColor();
        for (int i = LastIndex - 1; i > -1; i--)
        {
            if (last == stack[i])
            {
                counter += 1;
            }
            else
            {
                return counter;
            }
        }
        return counter;
    }
    //--------------------------------------------------
    public void ChekFull()
    {
        // isFull is refreshed on every call. The completion test waits until counter is 0, that is
        // until every fill and pour coroutine has finished. Each coroutine calls ChekFull again as
        // it ends.
        isFull = LastIndex >= level.capecity;
        if (isFull)
        {
            if (counter > 0)
                return;
            if (isEnd)
                return;
            // Starts as ended and clears the flag if any entry differs from the bottom one. For
            // example, [4,4,4,4] stays ended but [4,4,1,4] does not.
            isEnd = true;
            int color = stack[0];
            for (int i = 1; i < LastIndex; i++)
            {
                if (color != stack[i])
                {
                    isEnd = false;
                }
            }
            if (isEnd)
            {
                print("-------------");



                GameManager.effect.Show(SpecialData.Particle.FillBottle, transform.position + Vector3.up * .8f);
                StartCoroutine(ShowEffect());

                Singleton<Dalsaza.Client.Sound.SoundController>.Instance.Play(SpecialData.Sound.Sfx.Fill_Bottle);
                // GamePlay receives the tube only after the delay given to GameManager.DelayCall.
                GameManager.DelayCall(1, () =>
                {
                     level.AddRewardBottle(this);
                });
                Singleton<TutorialManager>.Instance.Next(SpecialData.Tutorial.Pop_Color);
            }
        }
    }
    /// <summary>
    /// Shines the slots in index order, 0.075 s apart, then plays the completed animation. With 4
    /// slots the shine takes 0.3 s.
    /// </summary>
    public IEnumerator ShowEffect()
    {
        for (int i = 0, length = showers.Length; i < length; i++)
        {
            yield return new WaitForSeconds(.075f);
            showers[i].ani.Play("Shine");
        }
        ani.Play("Compelted");
    }
    //--------------------------------------------------
    public Sprite CompletedColor => showers[0].sr.sprite;
    public int CompletedIndexColor => stack[0];
    //--------------------------------------------------
    //--------------------------------------------------
    public int Pop(int _value, Bottle _target)
    {
        int result = LastColor();
        StartCoroutine(PopShower((result, _value), LastIndex, _target));

        for (int i = 0; i < _value; i++)
        {
            stack.RemoveAt(LastIndex - 1);
        }
        level.UpdateProgresBar();
        level.AddSave();
        return result;
    }
    //--------------------------------------------------
    public void UpdateItem()
    {
        // Goes from the top slot down and hides the slots above the count. With hideItem, only the
        // top entry is revealed at first. A lower entry is revealed when it matches the revealed
        // entry above it, so the top run opens as a block. For stack [1,2,2], slots 2 and 1 show
        // and slot 0 stays dark unless it was revealed before.
        for (int i = level.capecity - 1; i > -1; i--)
        {
            if (i < LastIndex)
            {
                if (hideItem)
                {
                    showers[i].SetColor(i == LastIndex - 1, level.GetSprite(stack[i]));
                    int clr = stack[i];
                    if (i + 1 < LastIndex && clr == stack[i + 1])
                    {
                        if (showers[i + 1].show)
                        {
                            showers[i].SetColor(true, level.GetSprite(stack[i]));
                        }

                    }
                }
                else
                {
                    showers[i].SetColor(true, level.GetSprite(stack[i]));
                }

            }
            else
            {
                showers[i].Hide();
            }
        }
    }
    //--------------------------------------------------
    // working counts what keeps the bottle from being picked: each fill, and each pour until the
    // bottle heads home.
    int counter, working;
    /// <summary>
    /// The two timeMove waits match PopShower's two waits before its first slot empties, so this
    /// tube fills while the source empties. With the default times, a push of 2 entries takes
    /// 2+2+2+2+2 = 10 s.
    /// </summary>
    public IEnumerator PushShower((int, int) _item, int _index)
    {
        counter++;
        isWorking = true;
        working++;
        yield return new WaitForSeconds(timeMove);
        yield return new WaitForSeconds(timeMove);
        for (int i = _index; i < _index + _item.Item2; i++)
        {
            showers[i].Push(level.GetSprite(_item.Item1));
            Singleton<Dalsaza.Client.Sound.SoundController>.Instance.Play(SpecialData.Sound.Sfx.Pop);
            yield return new WaitForSeconds(timeFill);
        }
        yield return new WaitForSeconds(timeMove);
        // isWorking clears only when the last pending animation ends. Two pending fills leave
        // working at 1 after the first one finishes.
        isWorking = --working > 0;
        // counter drops before ChekFull, so the completion test can run once this is the last
        // animation.
        counter--;
        ChekFull();

         Singleton<TutorialManager>.Instance.Next(SpecialData.Tutorial.Push_Color);
    }

    public IEnumerator PopShower((int, int) _item, int _index, Bottle _target)
    {
        isWorking = true;
        working++;
        sorting.sortingOrder = 120;
        // A target with x below -1 counts as on the left. The pose is then mirrored: leftPos flips
        // the x of privot, and LerpFloat negates the angle.
        bool left = _target.transform.position.x < -1;
        counter++;
        // This line runs inside StartCoroutine before Pop removes entries, so nowConfig uses the
        // count before the pour. After the first wait, it uses the count after removal.
        pos.Set((Vector2)_target.transform.position + nowConfig.privot * (left ? leftPos : rigthPos), timeMove);
        yield return new WaitForSeconds(timeMove);
        degree.Set(nowConfig.degree, timeFill, left);
        pos.Set((Vector2)_target.transform.position + nowConfig.privot * (left ? leftPos : rigthPos), timeFill);
        yield return new WaitForSeconds(timeMove);
        for (int i = 0; i < _item.Item2; i++)
        {
            degree.Set(nowConfig.degree, timeFill, left);
            pos.Set((Vector2)_target.transform.position + nowConfig.privot * (left ? leftPos : rigthPos), timeFill);
            _target.ShowDroped(_item.Item1);
            // Slots empty from the top down. With _index 4 and two entries, showers[3] empties,
            // then showers[2].
            showers[_index - 1 - i].Pop();
            yield return new WaitForSeconds(timeFill);
        }
        _target.HideDroped();
        degree.Set(0, timeMove, left);
        yield return new WaitForSeconds(timeMove);
        // The sorting order goes back to 0 only when the return move finishes, through the
        // LerpVector3 callback.
        pos.Set(transform.position, timeMove, () => { sorting.sortingOrder = 0; });
        // The tube can be picked again as soon as it heads home, but counter keeps ChekFull from
        // running until the return trip is over.
        isWorking = --working > 0;
        // Redraws the slots, which can reveal a hidden entry that is now on top.
        UpdateItem();
        yield return new WaitForSeconds(timeMove);
        counter--;
        ChekFull();
    }

    //--------------------------------------------------
    //--------------------------------------------------
    public void Settraget(Vector2 _target)
    {
    }
    public void SetDegree(float _degree)
    {
        rotation = new Vector3(0, 0, _degree);
        child.localEulerAngles = rotation;
        rotation.z = rotation.z / -2;
    }

    #endregion

    #region Spawn System

    public bool GetState() => gameObject.activeSelf;
    /// <summary>
    /// Deactivates the tube and clears the revealed flag of each slot, so the next Init starts with
    /// the slots unrevealed.
    /// </summary>
    public void Hide()
    {
        gameObject.SetActive(false);
        for (int i = 0; i < showers.Length; i++)
        {
            showers[i].Restart();
        }
    }

    internal void ResetPos(bool _fast = false)
    {


        // The easing back to rest takes 0.1 s when fast and 0.5 s otherwise.
        float time = _fast ? .1F : 0.5F;
        degree.Set(0, time, false);
        pos.Set(transform.position, time);
    }
    #endregion
    #region Nested Classes

    /// <summary>
    /// privot is the offset from the target's position, scaled component-wise by leftPos or
    /// rigthPos. degree is the tilt used while pouring.
    /// </summary>
    [Serializable]
    public class Config
    {
        public Vector2 privot;
        public float degree;
    }

    [Serializable]
    public class LerpFloat
    {
        public float nowValue;
        float StartValue, target;
        float timeFilling, timer;

        public void Set(float _target, float _time, bool _isLeft)
        {
            StartValue = nowValue;
            timer = 0;
            timeFilling = _time;
            target = _target * (_isLeft ? -1 : 1);
        }

        public void Calculate()
        {
            nowValue = Mathf.Lerp(StartValue, target, timer / timeFilling);
            timer += Time.deltaTime;
        }
    }
    [Serializable]
    public class LerpVector3
    {
        public bool active;
        public Vector3 nowValue;
        Vector3 StartValue, target;
        float timeFilling, timer;
        UnityAction action;
        public void Set(Vector3 _target, float _time, UnityAction _action = null)
        {
            StartValue = nowValue;
            timer = 0;
            timeFilling = _time;
            target = _target;
            action = _action;
            active = true;
        }

        public void Calculate()
        {
            if (!active) return;

            timer += Time.deltaTime;
            nowValue = Vector3.Lerp(StartValue, target, (timer / timeFilling));
            // Vector3.Lerp clamps the ratio, so the value finishes exactly at the target on the
            // frame the callback fires.
            if (timer > timeFilling)
            {
                action?.Invoke();
                active = false;
            }
        }
    }
    #endregion
}
