using UnityEngine;

/// <summary>
/// A part of the scene that GameManager.SetState hands each new state to.
/// </summary>
public class StateBase : MonoBehaviour
{
    public virtual void UpdateAction(GameManager.State _state)
    {
    }
}
