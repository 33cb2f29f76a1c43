using Dalsaza;
using UnityEngine;

/// <summary>
/// Plays the scene's particle effects, one for each SpecialData.Particle.
/// </summary>
public class EffectPlayer : MonoBehaviour
{
    public Animator[] effects;

    private void Awake()
    {
        GameManager.effect = this;
    }

    public void Show(SpecialData.Particle _particle, Vector3 _position)
    {
        effects[(int)_particle].transform.position = _position;
        effects[(int)_particle].Play("Play");
    }
}
