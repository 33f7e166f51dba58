using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;

namespace Groupware.Tests
{
	// A browser-like client of the web site: cookies, redirects, and posting a page's form back.
	public class Browser
	{
		/// <summary>
		/// The cookie container keeps the login session from one request to the next, as the pages
		/// need it.
		/// </summary>
		readonly HttpClient http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri("http://127.0.0.1:8080/") };
		public string Html;
		public Uri Url;

		// The page, or null where the site does not answer.
		public string Get(string path)
		{
			// Only a failed connection reaches here, wrapped by Result. A non-success status
			// throws HttpRequestException from Read and is not caught.
			try { return Read(http.GetAsync(path).Result); }
			catch (AggregateException) { return null; }
		}

		string Read(HttpResponseMessage response)
		{
			if (!response.IsSuccessStatusCode)
				throw new HttpRequestException((int)response.StatusCode + " " + response.RequestMessage.RequestUri);
			// After redirects are followed, RequestMessage is the last request, so Url is the page
			// landed on and the one Post answers to.
			Url = response.RequestMessage.RequestUri;
			return Html = response.Content.ReadAsStringAsync().Result;
		}

		// Posts the form back with its fields as they stand, changed by the name=value pairs given; a
		// button among them is the one clicked, and "__EVENTTARGET=list" is a list's change.
		public string Post(params string[] changes)
		{
			var fields = new Dictionary<string, string>();
			// Submit buttons are left out so that only the button named in changes counts as
			// clicked. Hidden fields such as the view state go back as they are.
			foreach (Match m in Regex.Matches(Html, "<input([^>]*)>"))
				if (!Attribute(m.Groups[1].Value, "type").Equals("submit"))
					fields[Attribute(m.Groups[1].Value, "name")] = Attribute(m.Groups[1].Value, "value");
			foreach (Match m in Regex.Matches(Html, "<select([^>]*)>(.*?)</select>", RegexOptions.Singleline))
			{
				var options = Regex.Matches(m.Groups[2].Value, "<option([^>]*)>").Cast<Match>().Select(o => o.Groups[1].Value).ToList();
				// As a browser does, the first option stands where none is selected. A list with
				// no options posts nothing.
				string selected = options.FirstOrDefault(o => o.Contains("selected")) ?? options.FirstOrDefault();
				if (selected != null)
					fields[Attribute(m.Groups[1].Value, "name")] = Attribute(selected, "value");
			}
			foreach (Match m in Regex.Matches(Html, "<textarea([^>]*)>(.*?)</textarea>", RegexOptions.Singleline))
				fields[Attribute(m.Groups[1].Value, "name")] = WebUtility.HtmlDecode(m.Groups[2].Value);
			// Changes come last so they override the page's values. Splitting at the first '='
			// lets a value hold '='.
			foreach (string change in changes)
				fields[change.Substring(0, change.IndexOf('='))] = change.Substring(change.IndexOf('=') + 1);
			return Read(http.PostAsync(Url, new FormUrlEncodedContent(fields)).Result);
		}

		static string Attribute(string tag, string name)
		{
			var m = Regex.Match(tag, "\\b" + name + "=\"([^\"]*)\"");
			// A missing attribute gives "".
			return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : "";
		}

		public void LogIn(string id, string password)
		{
			Get("login.aspx");
			Post("TextBox1=" + id, "TextBox2=" + password, "Button1=ログイン");
		}

		// The text of the element with this id, its tags taken out and its white space folded.
		public string Text(string id)
		{
			// The backreference closes at the first end tag of the same name, so a nested element
			// of that name cuts the text short. Where no element has the id, the result is null.
			var m = Regex.Match(Html, "<(\\w+) [^>]*id=\"" + id + "\".*?</\\1>", RegexOptions.Singleline);
			return m.Success ? Regex.Replace(WebUtility.HtmlDecode(Regex.Replace(m.Value, "<[^>]*>", " ")), "\\s+", " ") : null;
		}

		// The items of a list: its values.
		public List<string> Options(string id)
		{
			var m = Regex.Match(Html, "<select [^>]*id=\"" + id + "\"[^>]*>(.*?)</select>", RegexOptions.Singleline);
			// Where there is no such list, the group is empty and so is the result.
			return Regex.Matches(m.Groups[1].Value, "value=\"([^\"]*)\"").Cast<Match>().Select(v => WebUtility.HtmlDecode(v.Groups[1].Value)).ToList();
		}
	}
}
