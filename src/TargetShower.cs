using Dalsaza.Tool.ObjectPool;
using RTLTMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One colour target on the HUD: its colour, the bottles still needed, and a done mark.
/// </summary>
public class TargetShower : MonoBehaviour, ObjectPoolInterface
{
    public Image icon;
    public RTLTextMeshPro count_txt;
    public GameObject done;

    public void Show(LevelData.Target _target)
    {
        gameObject.SetActive(true);
        done.SetActive(false);
        icon.sprite = _target.spr;
        UpdateValue(_target);
    }

    public void UpdateValue(LevelData.Target _target)
    {
        count_txt.text = _target.count.ToString();
    }

    public void Complete()
    {
        done.SetActive(true);
    }

    public bool GetState() => gameObject.activeSelf;

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
