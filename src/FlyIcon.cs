using Dalsaza.Tool.ObjectPool;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One icon in a reward's flight.
/// </summary>
public class FlyIcon : MonoBehaviour, ObjectPoolInterface
{
    public Image img;

    public bool GetState() => gameObject.activeSelf;

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
