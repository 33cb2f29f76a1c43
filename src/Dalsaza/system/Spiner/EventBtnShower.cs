/*
 * Main-menu button for the event, kept inactive until the tutorial reaches its end state.
 * Otherwise it initialises the CustomEvent and opens its panel on click. Every frame it mirrors
 * the event's ready label or countdown.
 */
using UnityEngine;
using UnityEngine.UI;
using RTLTMPro;
using Dalsaza.Helper.Singleton;
namespace Dalsaza.system.Spiner
{
    public class EventBtnShower : MonoBehaviour
    {
        public Button spiner_btn;
        public RTLTextMeshPro timer_txt;

        public CustomEvent customEvent;
        public void Start()
        {
            // Returning early leaves the event uninitialised while the tutorial is unfinished.
            if (Singleton<TutorialManager>.Instance.state < TutorialManager.State.end_Tutorial)
            {
                gameObject.SetActive(false);
                return;
            }
            // Existing listeners are removed so a click runs only ShowSpiner.
            spiner_btn.onClick.RemoveAllListeners();
            spiner_btn.onClick.AddListener(ShowSpiner);
            customEvent.Init();
        }

        private void LateUpdate()
        {
            UpdateTimer();
        }
        public void ShowSpiner()
        {
            customEvent.Show();
        }

        private void UpdateTimer()
        {

            switch (customEvent.state)
            {
                case CustomEvent.State.Free:
                    timer_txt.text = "آماده";
                    break;
                case CustomEvent.State.Wait:
                    timer_txt.text = customEvent.timer.TimeRemindStr;

                    break;
            }
        }


    }
}
