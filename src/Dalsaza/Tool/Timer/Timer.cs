using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace Dalsaza.Tool.Timer
{
    /// <summary>
    /// A countdown of seconds whose end time is saved under its name, so it runs on while the game is closed.
    /// </summary>
    [Serializable]
    public class Timer
    {
        public string name;
        public int seconds = 3600;
        bool running;

        // The clock goes on with the engine's time since start, so a run on simulated time moves it too.
        static readonly DateTime started = DateTime.UtcNow;
        static DateTime Now => started.AddSeconds(Time.realtimeSinceStartup);

        string Key => "Timer" + name;
        DateTime End => DateTime.FromBinary(long.Parse(PlayerPrefs.GetString(Key, "0")));

        public void Init(UnityAction<int> _onEnd)
        {
            if (running) return;
            if (PlayerPrefs.GetString(Key) == "") PlayerPrefs.SetString(Key, Now.AddSeconds(seconds).ToBinary().ToString());
            running = true;
            GameManager.Instance.StartCoroutine(Count(_onEnd));
        }

        IEnumerator Count(UnityAction<int> _onEnd)
        {
            while (Now < End) yield return null;
            PlayerPrefs.SetString(Key, "");
            running = false;
            _onEnd(0);
        }

        public string TimeRemindStr
        {
            get
            {
                TimeSpan left = End - Now;
                if (left < TimeSpan.Zero) left = TimeSpan.Zero;
                return $"{(int)left.TotalHours:00}:{left.Minutes:00}:{left.Seconds:00}";
            }
        }
    }
}
