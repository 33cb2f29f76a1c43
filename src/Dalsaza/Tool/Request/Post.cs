using System;
using System.Collections;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace Dalsaza.Tool.Request
{
    /// <summary>
    /// Posts JSON over HTTP as a coroutine, and leaves the answer's body in result.
    /// </summary>
    public class Post
    {
        static HttpClient client = new HttpClient();
        public string result;

        public IEnumerator Send(string _url, string _json, string _token)
        {
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, _url);
            request.Content = new StringContent(_json, Encoding.UTF8, "application/json");
            if (_token != "") request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", _token);
            Task<HttpResponseMessage> send = client.SendAsync(request);
            // The request goes out on this frame and its answer is read on the next.
            yield return null;
            try
            {
                result = send.Result.Content.ReadAsStringAsync().Result;
            }
            catch (AggregateException)
            {
                // A request that gets no answer leaves an empty body, as the engine's web request does.
                result = "";
            }
        }
    }
}
