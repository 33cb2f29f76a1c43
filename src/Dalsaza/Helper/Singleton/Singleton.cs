using UnityEngine;

namespace Dalsaza.Helper.Singleton
{
    /// <summary>
    /// The scene's one T, reachable as Instance once its Awake has run.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : Singleton<T>
    {
        public static T Instance;

        protected void Awake()
        {
            Instance = (T)this;
        }
    }
}
