using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Runs onClick when btn is clicked; SetState makes the button usable or not.
/// </summary>
public class ButtonController : MonoBehaviour
{
    public Button btn;
    public UnityAction onClick;

    private void Awake()
    {
        btn.onClick.AddListener(() => onClick?.Invoke());
    }

    public void SetState(bool _state)
    {
        btn.interactable = _state;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
