/*
 * Gives the tests a small browser over HttpClient. A cookie container keeps the sign-in session,
 * and Post rebuilds the last page's form from its HTML, so ASP.NET postbacks send back view state
 * and other hidden fields as a real browser would. Page holds what came back, with the URL of the
 * final request after redirects. Every request blocks on .Result, so each call finishes before the
 * next one starts.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace EvreTix.Tests
{
    /// <summary>
    /// A page as the browser got it.
    /// </summary>
    public class Page
    {
        /// <summary>
        /// This is the RequestUri of the last request, so after a redirect it is the target and not
        /// the first URL.
        /// </summary>
        public Uri Url;
        public HttpStatusCode Status;
        public string Html;
        public HttpResponseMessage Response;

        /// <summary>
        /// The page's text without tags.
        /// </summary>
        public string Text
        {
            // Tags are stripped first and entities decoded afterwards, so "<b>a&amp;b</b>" gives
            // "a&b", and text written as "&lt;x&gt;" is not removed as a tag.
            get { return HttpUtility.HtmlDecode(Regex.Replace(Html, "<[^>]*>", "")); }
        }
    }

    /// <summary>
    /// Sends GETs and postbacks as a browser does: cookies kept, redirects followed, the form's fields sent back.
    /// </summary>
    public class Browser
    {
        private readonly string baseUrl;
        private readonly HttpClient client;
        /// <summary>
        /// Browser does not set these; the tests read them as the signed-in member's name and ID.
        /// </summary>
        public string UserName;
        public int UserID;

        public Browser(string baseUrl)
        {
            this.baseUrl = baseUrl;
            client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });
        }

        public Page Get(string path)
        {
            // Blocks until the reply and any redirects are done.
            return Read(client.GetAsync(baseUrl + path).Result);
        }

        /// <summary>
        /// Posts the page's form back: its hidden and text fields, checked boxes and selected options, then the given fields over them.
        /// </summary>
        public Page Post(Page page, params string[] nameValues)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            // An input with no type attribute counts as a text box, as in HTML.
            foreach (Match m in Regex.Matches(page.Html, "<input ([^>]*)>"))
            {
                string type = Attr(m.Groups[1].Value, "type") ?? "text";
                string name = Attr(m.Groups[1].Value, "name");
                // Disabled inputs, unchecked boxes and other types such as submit are left out, as
                // a browser leaves them out of a form post.
                if (name != null && !m.Groups[1].Value.Contains("disabled") && (type == "hidden" || type == "text" || type == "password"
                    || (type == "checkbox" && m.Groups[1].Value.Contains("checked"))))
                {
                    // A checked box sends "on" whatever its value attribute says, the same value
                    // the tests post by hand.
                    form[name] = type == "checkbox" ? "on" : Attr(m.Groups[1].Value, "value") ?? "";
                }
            }
            // Each select sends the option marked selected, or else its first option, as a browser
            // does. The patterns expect the attribute order that ASP.NET writes.
            foreach (Match m in Regex.Matches(page.Html, "<select name=\"([^\"]+)\"[^>]*>(.*?)</select>", RegexOptions.Singleline))
            {
                Match option = Regex.Match(m.Groups[2].Value, "<option selected=\"selected\" value=\"([^\"]*)\"");
                if (!option.Success)
                {
                    option = Regex.Match(m.Groups[2].Value, "<option value=\"([^\"]*)\"");
                }
                if (option.Success)
                {
                    form[m.Groups[1].Value] = HttpUtility.HtmlDecode(option.Groups[1].Value);
                }
            }
            // The given pairs go in last and overwrite parsed fields, so ("TxtSearchTitle", "x")
            // replaces the box's text. A submit button must be passed this way because submit
            // inputs are never collected. An odd count of arguments makes nameValues[i + 1] throw.
            for (int i = 0; i < nameValues.Length; i += 2)
            {
                form[nameValues[i]] = nameValues[i + 1];
            }
            // Posts to the page's final URL, which keeps its query string, for example "?ID=5".
            return Read(client.PostAsync(page.Url, new FormUrlEncodedContent(form)).Result);
        }

        public void Login(string userName, string password)
        {
            Page login = Post(Get("/User/Login.aspx"), "TxtUserName", userName, "TxtPassword", password, "BtnLogin", "登录");
            // Success is judged by landing on IRelease.aspx, where the login page redirects after
            // a good sign-in. A failed sign-in stays on the login page.
            if (!login.Url.AbsolutePath.EndsWith("/User/Content/IRelease.aspx"))
            {
                throw new InvalidOperationException("sign-in failed for " + userName);
            }
        }

        private static string Attr(string tag, string name)
        {
            // The \b keeps a name from matching inside a longer word, for example "value" inside
            // "xvalue". The value is then decoded, so "&amp;" comes back as "&".
            Match m = Regex.Match(tag, "\\b" + name + "=\"([^\"]*)\"");
            return m.Success ? HttpUtility.HtmlDecode(m.Groups[1].Value) : null;
        }

        private static Page Read(HttpResponseMessage response)
        {
            // The body is decoded as UTF-8 whatever charset the response names.
            return new Page
            {
                Url = response.RequestMessage.RequestUri,
                Status = response.StatusCode,
                Html = Encoding.UTF8.GetString(response.Content.ReadAsByteArrayAsync().Result),
                Response = response
            };
        }
    }
}
