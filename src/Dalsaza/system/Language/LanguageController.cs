/*
 * Scene-level singleton in front of the language asset: on enable it initialises the saved
 * language index, then forwards text, font and material lookups to LanguageMainData. The current
 * language entry there decides which language answers.
 */
using UnityEngine;
using Dalsaza.Helper.Singleton;
using TMPro;

namespace Dalsaza.system.Language
{
    public class LanguageController : Singleton<LanguageController>
    {

        public LanguageMainData data;

        public void Awake()
        {
            base.Awake();
            OnEnable();
        }

        public void OnEnable()
        {
            data.Init();
        }

        public string GetString(System.Enum _data)
        {
            return data.GetString(_data);

        }

        /// <summary>
        /// The enum argument is not read; every key gets the current language's single font.
        /// </summary>
        public TMP_FontAsset GetFont(System.Enum _data)
        {
            return data.nowData.font;

        }
        public Material GetMaterial(System.Enum _data)
        {
            // An enum's hash code is its underlying integer, so that integer indexes the current
            // language's materials list.
            return data.nowData.materials[_data.GetHashCode()].material;
        }

        internal void SetString(System.Enum _data, string _value)
        {
               data.SetString(_data, _value);
        }
    }
}
