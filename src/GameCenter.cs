using UnityEngine;

/// <summary>
/// The game server's address and the player's saved access token.
/// </summary>
public static class GameCenter
{
    // A setting: the host points it at the server it runs.
    public static string url_Main = "http://localhost:8080/";
    public static bool loading;

    public static string key
    {
        get { return PlayerPrefs.GetString("AccessToken"); }
        set { PlayerPrefs.SetString("AccessToken", value); }
    }

    public static bool IsRegister => key != "";

    public class ConfigUSer
    {
        public string device_id;
        public string game_id;
    }

    public class Root
    {
        public string status;
        public Token data;

        public class Token
        {
            public string access_token;
        }
    }
}
