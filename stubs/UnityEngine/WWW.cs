// Stand-in for Unity's WWW: an HTTP POST of the form. The setting WWW_SERVER (an environment variable such as
// http://127.0.0.1:5080) takes the place of the URL's scheme and host, so requests reach the game's back end
// stand-in on this machine; without it nothing is sent and the request fails. The request completes before
// the constructor returns, so `yield return www` resumes on the next frame.
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace UnityEngine
{
    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        public WWW(string url, WWWForm form)
        {
            text = Post(url, form.fields);
            Engine.Write("WWW " + url + " " + string.Join("&", form.fields.ConvertAll(f => f.Key + "=" + f.Value)) + " -> \"" + text + "\"");
        }

        public string text { get; }

        static string Post(string url, List<KeyValuePair<string, string>> fields)
        {
            string server = Environment.GetEnvironmentVariable("WWW_SERVER");
            if (string.IsNullOrEmpty(server)) return "";
            try
            {
                Uri target = new Uri(server.TrimEnd('/') + new Uri(url).PathAndQuery);
                using (HttpResponseMessage answer = client.Send(new HttpRequestMessage(HttpMethod.Post, target) { Content = new FormUrlEncodedContent(fields) }))
                {
                    if (!answer.IsSuccessStatusCode) return "";
                    return answer.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                }
            }
            catch (Exception)
            {
                return "";
            }
        }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }

        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
    }
}
