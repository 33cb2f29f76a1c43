/*
 * Pushes localised text, the current language font and a chosen material into an RTL TextMeshPro
 * UI label, a 3D label, or both. ShowValue runs on Start and can also be run from the context menu
 * in edit mode. In edit mode it finds the LanguageController in the scene instead of going through
 * the singleton accessor. PrintUniCode logs the code of each character of the UI label's text.
 */
using UnityEngine;
using RTLTMPro;
using Dalsaza.Helper.Singleton;
using TMPro;

namespace Dalsaza.system.Language
{
    public class LanguageShower : MonoBehaviour
    {


        /// <summary>
        /// Enum key passed to GetString; its integer value encodes category and word as
        /// LanguageMainData splits it.
        /// </summary>
        public SpecialData.Language.Default type;
        /// <summary>
        /// Enum key whose integer value indexes the current language's material list.
        /// </summary>
        public SpecialData.MaterialLanguage material;
        /// <summary>
        /// When false, only font and material are applied and the label keeps its own text.
        /// </summary>
        public bool changeText = true;
        public RTLTextMeshPro text;
        public RTLTextMeshPro3D text2;




        [ContextMenu("-> Update")]
        public void ShowValue()
        {
            // Outside play mode the controller is looked up in the scene; that lookup returns null
            // if no LanguageController exists.
            if (Application.isPlaying == false)
            {
                LanguageController controller =  UnityEngine.Object.FindAnyObjectByType<LanguageController>();
                if (text != null)
                {
                    if (changeText)
                        text.text = controller.GetString(type);
                    text.font = controller.GetFont(type);
                    text.fontMaterial = controller.GetMaterial(material);
                }
                if (text2 != null)
                {
                    if (changeText)
                        text2.text = controller.GetString(type);
                    text2.font = controller.GetFont(type);
                    text2.fontMaterial = controller.GetMaterial(material);
                }
                return;
            }


            // In play mode both labels are filled through the singleton instance, and either label
            // may be left unassigned.
            if (text != null)
            {
                if (changeText)
                    text.text = Singleton<LanguageController>.Instance.GetString(type);
                text.font = Singleton<LanguageController>.Instance.GetFont(type);
                text.fontMaterial = Singleton<LanguageController>.Instance.GetMaterial(material);
            }
            if (text2 != null)
            {
                if (changeText)
                    text2.text = Singleton<LanguageController>.Instance.GetString(type);
                text2.font = Singleton<LanguageController>.Instance.GetFont(type);
                text2.fontMaterial = Singleton<LanguageController>.Instance.GetMaterial(material);

            }
        }
        void Start()
        {
            ShowValue();
        }

        [ContextMenu("Print UniCode")]
        public void PrintUniCode()
        {
            for (int i = 0; i < text.text.Length; i++)
            {
                print(text.text + "_\\u" +((int)text.text[i]).ToString("X4"));
            }
        }
    }
}
