/*
 * Logs the device in as a guest when the player is not yet registered. It posts the device id and
 * game id as JSON to the guest-login endpoint and, on a successful reply, stores the returned
 * access token. IsRegister, loading, key and url_Main come from the statically imported
 * GameCenter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using Dalsaza.Tool.Request;
using UnityEngine.UI;
using static GameCenter;

namespace Dalsaza.system.Server
{
    public class UserController : MonoBehaviour
    {
       
        public const string url_Guest = "auth/login/guest";

        [Header("-> UI")]
        public GameObject registerPanel;
        public Button bazarR_btn;
        public Button myketR_btn;

        public void Init()
        {
            if (!IsRegister)
                StartCoroutine(Guest());
              
        }

        IEnumerator Guest()
        {
            // loading stays true for the whole request and is cleared whether or not the login
            // succeeds.
            loading = true;
            
            ConfigUSer config = new ConfigUSer();
            config.device_id = SystemInfo.deviceUniqueIdentifier;
            config.game_id = SpecialData.GameID;

            Post post = new Post();
            yield return post.Send(url_Main + url_Guest, JsonConvert.SerializeObject(config), "");

            // An empty or unreadable answer gives no root, and the player stays unregistered.
            Root root = JsonConvert.DeserializeObject<Root>(post.result, new JsonSerializerSettings { Error = (_sender, _args) => _args.ErrorContext.Handled = true });
            print(root?.status);
            // Only the status text "successful" with a data block present replaces the key.
            if (root?.status == "successful" && root.data != null)
            {
                key = root.data.access_token;
            }

            loading = false;
        }
      

    }
}
