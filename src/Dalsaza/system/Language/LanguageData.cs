/*
 * Serialized asset shapes for one language: a font, a material list and word categories. Each
 * category holds Data entries whose value is the displayed text, reached by position from
 * LanguageMainData.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System;
namespace Dalsaza.system.Language
{
    [CreateAssetMenu(menuName = "Dalsaza/Language/Data", fileName = "Language_")]
    public class LanguageData : ScriptableObject
    {

        public TMP_FontAsset font;
        /// <summary>
        /// Indexed by the integer value of a material enum key in LanguageController.GetMaterial.
        /// </summary>
        public List<Font> materials;
        public List<Category> categories;

        [System.Serializable]
        public class Category
        {
            public string name;
            [NonReorderable]
            public List<Data> words;

        }
        [System.Serializable]
        public class Font
        {
            [HideInInspector] public string name;
            public Material material;
        }
    }


    [System.Serializable]
    public class Data
    {
        [HideInInspector] public string name;
        public string value;
    }
   
}
