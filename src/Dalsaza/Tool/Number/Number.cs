using UnityEngine;

namespace Dalsaza.Tool.Number
{
    public static class Number
    {
        /// <summary>
        /// A number kept in PlayerPrefs under a key.
        /// </summary>
        [System.Serializable]
        public class SaveNumber
        {
            public float value;

            public void Init(string _key)
            {
                value = PlayerPrefs.GetFloat(_key, value);
            }
        }
    }
}
