/*
 * Shows one slot of a tube. It plays the slot's animator states and shows the slot's color sprite,
 * or, while the slot is unrevealed, a black tint with a cover object.
 */
using Dalsaza;
using UnityEngine;

public class ColorShower : MonoBehaviour
{
    /// <summary>
    /// Once true, only Restart clears it. SetColor with false keeps an earlier reveal.
    /// </summary>
    public bool show;
    public Animator ani;
    public SpriteRenderer sr;
    public GameObject hideItem; 

    //--------------------------------------------------
    //--------------------------------------------------

    public void SetColor(bool _show, Sprite _spr)
    {
        // A false argument never hides a slot that was revealed earlier. It only leaves an
        // unrevealed slot dark.
        if (_show)
        {
            show = _show;
        }
        ani.Play("Full");
        if (show)
        {
            sr.sprite = _spr;
            sr.color = Color.white;
        }
        else
        {
            // Keeps the old sprite but tints it black, while the cover object is shown.
            sr.color = Color.black;
        }
        hideItem.SetActive(!show);

    }

    public void Pop()
    {
        ani.Play("Pop");
    }
    public void Push(Sprite _spr)
    {
        // Pouring into a slot always reveals it, whatever the tube's hide setting.
        show = true;
        ani.Play("Push");
        sr.sprite = _spr;
        hideItem.SetActive(!show);
    }
    //--------------------------------------------------

    //--------------------------------------------------
    public void Hide()
    {
        ani.Play("Hide");
    }

    internal void Restart()
    {
        show = false;
    }
    //--------------------------------------------------

    //--------------------------------------------------
}
