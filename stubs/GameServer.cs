// Stand-in for the game's server: on a free loopback port it answers the guest login from the request's own
// fields, with a new token for each device that gives its id and the game's id.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

public class GameServer
{
    HttpListener listener = new HttpListener();

    /// <summary>The address that the game's url_Main points at, ending in a slash.</summary>
    public string url;

    public GameServer()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        url = "http://127.0.0.1:" + port + "/";
        listener.Prefixes.Add(url);
        listener.Start();
        Task.Run(Serve);
    }

    async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await listener.GetContextAsync();
            }
            catch (Exception)
            {
                return;
            }
            string answer;
            if (context.Request.HttpMethod != "POST" || context.Request.Url.AbsolutePath != "/auth/login/guest")
            {
                context.Response.StatusCode = 404;
                answer = "{\"status\":\"not found\"}";
            }
            else
            {
                JObject body = JObject.Parse(new StreamReader(context.Request.InputStream).ReadToEnd());
                bool valid = (string)body["device_id"] is string device && device != "" && (string)body["game_id"] is string game && game != "";
                answer = valid
                    ? new JObject { ["status"] = "successful", ["data"] = new JObject { ["access_token"] = Guid.NewGuid().ToString("N") } }.ToString()
                    : "{\"status\":\"failed\",\"message\":\"device_id and game_id are required\"}";
            }
            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            context.Response.ContentType = "application/json";
            await context.Response.OutputStream.WriteAsync(bytes);
            context.Response.Close();
        }
    }

    public void Stop() => listener.Close();
}
