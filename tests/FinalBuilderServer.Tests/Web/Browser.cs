/*
 * Drives the web site over HTTP the way a simple browser would. Each request replaces Page, Uri
 * and Headers with the last response, and every post reads its form back out of that Page. Form
 * scrapes inputs, selects and textareas with regular expressions. PostFile lays the caller's
 * name/value pairs over that form and sends it to the form's action as a URL-encoded or multipart
 * body. One cookie container serves all requests, so a session from LogOn carries over, and a Get
 * or LogOn must come before the first Post.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace FinalBuilderServer.Tests.Web
{
    /// <summary>A browser session: follows redirects, posts a page's whole form back to its action.</summary>
    internal sealed class Browser
    {
        /// <summary>
        /// Prefix of the posted names of controls in the page's main content area; joined with
        /// control ids such as LoginControl$UserName.
        /// </summary>
        private const string P = "ctl00$ContentPlaceHolderMain$";
        /// <summary>Set to a browser's to get the markup an up-level browser gets (client-side validators).</summary>
        public string UserAgent;
        /// <summary>
        /// File name sent in the multipart file part built by PostFile.
        /// </summary>
        public string FileName = "upload.license";
        /// <summary>
        /// Shared by every request of this instance, so cookies set by one response go out on all
        /// later requests.
        /// </summary>
        private readonly CookieContainer _cookies = new CookieContainer();
        /// <summary>
        /// Markup of the last response; Form and PostFile read it, and Send replaces it.
        /// </summary>
        public string Page;
        /// <summary>
        /// Final address of the last response after redirects, used as the base for resolving the
        /// form's action.
        /// </summary>
        public Uri Uri;
        public WebHeaderCollection Headers;

        /// <summary>
        /// Resolves path against the site root; a null body makes Send issue a GET.
        /// </summary>
        public string Get(string path)
        {
            return Send(new Uri(new Uri(WebSiteFixture.Url), path), null, null);
        }

        /// <summary>Logs on through the login page; lands on the dashboard unless another page is given.</summary>
        public string LogOn(string user, string password, string returnUrl = null)
        {
            // Loads the login page first so that its form, hidden fields included, is in Page for
            // the post that follows.
            Get(returnUrl == null ? "Login.aspx" : "Login.aspx?ReturnUrl=" + WebUtility.UrlEncode(returnUrl));
            // Includes the button's name and value, as a browser does for the button it clicked.
            return Post(P + "LoginControl$UserName", user, P + "LoginControl$Password", password, P + "LoginControl$LoginButton", "Log In");
        }

        /// <summary>The form's fields as a browser sends them (disabled and button fields left out).</summary>
        public Dictionary<string, string> Form()
        {
            var form = new Dictionary<string, string>();
            foreach (Match input in Regex.Matches(Page, "<input[^>]*>"))
            {
                // A tag without a type counts as a text box.
                string type = Attribute(input.Value, "type") ?? "text", name = Attribute(input.Value, "name");
                // Disabled and checked states count only when the attribute is written with "=";
                // unchecked boxes and radios are left out.
                if (name == null || input.Value.Contains("disabled=") || new[] { "submit", "image", "button", "file" }.Contains(type)
                    || ((type == "checkbox" || type == "radio") && !input.Value.Contains("checked=")))
                    continue;
                // A checked box without a value sends "on"; a later field with the same name
                // overwrites an earlier one.
                form[name] = Attribute(input.Value, "value") ?? (type == "checkbox" ? "on" : "");
            }
            // The lazy match pairs each select with its own closing tag.
            foreach (Match select in Regex.Matches(Page, "<select [^>]*>(.*?)</select>", RegexOptions.Singleline))
            {
                // A selected option is found only when selected="selected" comes right after
                // "option"; otherwise the first option stands in, as a browser's default.
                Match option = Regex.Match(select.Groups[1].Value, "<option selected=\"selected\"[^>]*>");
                if (!option.Success)
                    option = Regex.Match(select.Groups[1].Value, "<option[^>]*>");
                // A select is left out only when "disabled" is the attribute right after the
                // element name.
                if (option.Success && !select.Value.StartsWith("<select disabled"))
                    form[Attribute(select.Value, "name")] = Attribute(option.Value, "value");
            }
            // Content is HTML-decoded and leading line breaks are dropped.
            foreach (Match area in Regex.Matches(Page, "<textarea ([^>]*)>(.*?)</textarea>", RegexOptions.Singleline))
                form[Attribute(area.Value, "name")] = WebUtility.HtmlDecode(area.Groups[2].Value).TrimStart('\r', '\n');
            return form;
        }

        /// <summary>
        /// Finds name="..." preceded by a space, using double quotes only; returns the decoded
        /// value, or null when the attribute is absent.
        /// </summary>
        private static string Attribute(string tag, string name)
        {
            Match value = Regex.Match(tag, " " + name + "=\"([^\"]*)\"");
            return value.Success ? WebUtility.HtmlDecode(value.Groups[1].Value) : null;
        }

        /// <summary>
        /// Fields alternate name, value, name, value.
        /// </summary>
        public string Post(params string[] fields)
        {
            return PostFile(null, null, fields);
        }

        /// <summary>Posts the form with the given fields set (a null value leaves the field out); a file field makes it multipart.</summary>
        public string PostFile(string fileField, string fileText, params string[] fields)
        {
            // Starts from the page's own form so hidden fields go back unchanged.
            Dictionary<string, string> form = Form();
            // Fields must come in pairs; each pair overwrites, adds or (with a null value) removes
            // one form field.
            for (int i = 0; i < fields.Length; i += 2)
                if (fields[i + 1] == null)
                    form.Remove(fields[i]);
                else
                    form[fields[i]] = fields[i + 1];
            // Uses the first form tag's action, decoded and resolved against Uri, so a relative
            // action such as "./Login.aspx?x=1" lands beside the current page.
            var action = new Uri(Uri, WebUtility.HtmlDecode(Regex.Match(Page, "<form [^>]*action=\"([^\"]*)\"").Groups[1].Value));
            if (fileField == null)
                return Send(action, "application/x-www-form-urlencoded", string.Join("&", form.Select(f => f.Key + "=" + WebUtility.UrlEncode(f.Value))));
            // Fixed boundary; no field or file text may contain it.
            const string boundary = "----fbs";
            var body = new StringBuilder();
            foreach (var field in form)
                body.Append("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + field.Key + "\"\r\n\r\n" + field.Value + "\r\n");
            // The file part comes last and is followed by the closing boundary.
            body.Append("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + fileField + "\"; filename=\"" + FileName + "\"\r\nContent-Type: text/plain\r\n\r\n" + fileText + "\r\n--" + boundary + "--\r\n");
            return Send(action, "multipart/form-data; boundary=" + boundary, body.ToString());
        }

        private string Send(Uri uri, string contentType, string body)
        {
            var request = (HttpWebRequest)WebRequest.Create(uri);
            request.CookieContainer = _cookies;
            // A null UserAgent sends no User-Agent header.
            request.UserAgent = UserAgent;
            if (body != null)
            {
                request.Method = "POST";
                request.ContentType = contentType;
                // Bodies are always sent as UTF-8.
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                using (var stream = request.GetRequestStream())
                    stream.Write(bytes, 0, bytes.Length);
            }
            // HttpWebRequest follows redirects by default; error status codes throw a WebException
            // instead of returning a page.
            using (var response = (HttpWebResponse)request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                // ResponseUri is the address after any redirects, which later relative form
                // actions resolve against.
                Uri = response.ResponseUri;
                Headers = response.Headers;
                return Page = reader.ReadToEnd();
            }
        }
    }
}
