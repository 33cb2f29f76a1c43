/*
 * One reward slot: Show displays its package's icon and count, and swaps the count for a completed
 * mark once the slot is claimed. The claimed flag lives in PlayerPrefs under the GameObject's
 * name, so each slot needs a distinct name.
 */
using UnityEngine;
using UnityEngine.UI;
using RTLTMPro;

namespace Dalsaza.system.Spiner
{
    public class ItemSpiner : MonoBehaviour
    {
        public Image compeleted_img;
        public Image icon_img;
        public RTLTextMeshPro txt_shower;
        public CustomEvent.package package;
        public float DefaultPos;
        public bool claim
        {
            set
            {
                // Stored as 1 or 0; a missing key reads as 0, so a new slot starts unclaimed.
                PlayerPrefs.SetInt(name, value ? 1 : 0);
            }
            get
            {
                return PlayerPrefs.GetInt(name) == 1;
            }
        }
        public void Show()
        {
            if (claim)
            {
                compeleted_img.gameObject.SetActive(true);
                txt_shower.gameObject.SetActive(false);
            }
            else
            {
                compeleted_img.gameObject.SetActive(false);
                txt_shower.gameObject.SetActive(true);
            }
            icon_img.sprite = package.reward.GetSprite;
            txt_shower.text = package.reward.count.ToString();
        }
        public void Claim()
        {
            claim = true;
        }
        public void ResetData()
        {
            claim = false;
        }
    }
}
