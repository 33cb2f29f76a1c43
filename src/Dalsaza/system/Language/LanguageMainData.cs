/*
 * Holds every language asset plus a saved number that selects the active one. It turns enum keys
 * into text by splitting the key's integer value into a category index and a word index. Init
 * hands index the name "Language" and is called by LanguageController on enable, before lookups
 * read nowData.
 */
using UnityEngine;
using Dalsaza.Tool.Number;
using UnityEngine.Serialization;

namespace Dalsaza.system.Language
{
    [CreateAssetMenu(menuName = "Dalsaza/Language/Main Data", fileName = "Language_Config")]
    public class LanguageMainData : ScriptableObject
    {

        public string[] materials;
        public LanguageData[] datas;
        public Category[] categories;
        public Number.SaveNumber index;


        [System.Serializable]
        public class Category
        {
            public string name;
            [NonReorderable]
            public string[] words;
        }


        private int value = 0;
        int indexCategory;
        int indexItem;
        public LanguageData nowData
        {
            get
            {
                // The saved number is cast to int to pick the active language, so it must lie
                // within the datas array.
                return datas[(int)index.value];
            }
        }

        public void Init()
        {
            index.Init("Language");
        }
        public string GetString(System.Enum _data)
        {
            value = _data.GetHashCode();
            // Keys encode category*1000 + word: a value of 2015 reads category 2, word 15, so one
            // category can address at most 1000 words.
            indexCategory = value / 1000;
            indexItem = value % 1000;
            // Underscores in the stored text come back as spaces.
            return nowData.categories[indexCategory].words[indexItem].value.Replace('_', ' ');
        }

        public void SetString(System.Enum _data, string _value)
        {
            value = _data.GetHashCode();
            indexCategory = value / 1000;
            indexItem = value % 1000;
            // Writes into the active language asset only, storing _value as given with no
            // underscore swap.
            nowData.categories[indexCategory].words[indexItem].value = _value;
        }
    }

}
