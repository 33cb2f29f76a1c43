using Dalsaza;
using Dalsaza.Helper.Singleton;
using UnityEngine;

/// <summary>
/// The first levels' hints: each step shows its own hint until the tutorial ends, which is saved.
/// </summary>
public class TutorialManager : Singleton<TutorialManager>
{
    public enum State { Tutorial, end_Tutorial }

    public GameObject[] hints;      // one for each SpecialData.Tutorial step

    public State state
    {
        get { return (State)PlayerPrefs.GetInt("Tutorial"); }
        set { PlayerPrefs.SetInt("Tutorial", (int)value); }
    }

    public void Next(SpecialData.Tutorial _step)
    {
        if (state == State.end_Tutorial) return;
        for (int i = 0; i < hints.Length; i++) hints[i].SetActive(i == (int)_step);
    }

    public void End()
    {
        state = State.end_Tutorial;
        foreach (GameObject item in hints) item.SetActive(false);
    }
}
