using UnityEngine;

/// <summary>
/// A StateBase with a page of its own to show and hide.
/// </summary>
public class PageStructure : StateBase
{
    public GameObject page;

    public virtual void Init()
    {
    }

    public virtual void Show()
    {
        page.SetActive(true);
    }

    public virtual void Hide()
    {
        page.SetActive(false);
    }
}
