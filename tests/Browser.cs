/*
 * Drives a server-rendered page from tests by scraping its HTML with regular expressions, as a
 * browser would. Open sends a GET, and each Post sends the form back on the same client and moves
 * url to the form's action, so calls must follow the order of the pages. Load stores the response
 * and its body, which all the readers below parse, and fails the test on a non-success status.
 */
using System.Net;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Gets a page and posts its form back as a browser does, keeping the session cookie.</summary>
sealed class Browser
{
    readonly HttpClient http = new() { Timeout = TimeSpan.FromMinutes(3) };
    Uri url = new("http://127.0.0.1:8080/");
    public HttpResponseMessage Response = new();
    public string Html = "";

    public static async Task<Browser> Open(string path)
    {
        var browser = new Browser();
        browser.url = new Uri(browser.url, path);
        await browser.Load(browser.http.GetAsync(browser.url));
        return browser;
    }

    /// <summary>Posts the form: its hidden and text fields, checked boxes and selected options, with these changes.</summary>
    public async Task Post(params (string Name, string Value)[] changes)
    {
        var fields = new Dictionary<string, string>();
        // Submit buttons and unchecked boxes are left out; a checked box with no value posts "on".
        foreach (var input in Inputs.Where(a => a.ContainsKey("name") && a["type"] != "submit" && (a["type"] != "checkbox" || a.ContainsKey("checked"))))
            fields[input["name"]] = input.GetValueOrDefault("value", input["type"] == "checkbox" ? "on" : "");
        foreach (Match select in Regex.Matches(Html, @"<select name=""([^""]*)""[^>]*>(.*?)</select>", RegexOptions.Singleline))
        {
            var selected = Regex.Match(select.Value, @"<option selected=""selected"" value=""([^""]*)""");
            // With no selected option, the first option's value is posted. The pattern needs
            // selected written before value.
            fields[select.Groups[1].Value] = (selected.Success ? selected : Regex.Match(select.Value, @"<option value=""([^""]*)""")).Groups[1].Value;
        }
        // Changes are applied last, so they override any scraped value.
        foreach (var (name, value) in changes) fields[name] = value;
        // The action is HTML-decoded (so &amp; becomes &) and resolved against the current url, so
        // relative actions work.
        url = new Uri(url, WebUtility.HtmlDecode(Regex.Match(Html, @"<form[^>]*action=""([^""]*)""").Groups[1].Value));
        await Load(http.PostAsync(url, new FormUrlEncodedContent(fields)));
    }

    /// <summary>
    /// Posts the button's name with itself as the value.
    /// </summary>
    public Task Click(string button, params (string, string)[] changes) => Post([.. changes, (button, button)]);

    /// <summary>The text of the page's alert, null when none.</summary>
    public string? Alert => Regex.Match(Html, @"alert\((""(?:[^""\\]|\\.)*"")\)") is { Success: true } m ? JsonSerializer.Deserialize<string>(m.Groups[1].Value) : null;

    /// <summary>The memos (L01..) of the listed rows, in their order.</summary>
    public List<string> Memos => Regex.Matches(Html, @"<td>(L\d\d)</td>").Select(m => m.Groups[1].Value).ToList();

    public string Span(string id) => Regex.Match(Html, $@"<span id=""{id}"">(.*?)</span>").Groups[1].Value;

    public List<string> Options(string name) =>
        Regex.Matches(Regex.Match(Html, $@"<select name=""{name}"".*?</select>", RegexOptions.Singleline).Value, @"value=""([^""]*)""").Select(m => m.Groups[1].Value).ToList();

    /// <summary>The name of a control in the grid row of that memo.</summary>
    public string Row(string memo, string id) => $"GridView1$ctl{Memos.IndexOf(memo) + 2:00}${id}";

    /// <summary>
    /// Throws when no input has that name.
    /// </summary>
    public string Value(string name) => Inputs.First(a => a.GetValueOrDefault("name") == name).GetValueOrDefault("value", "");

    IEnumerable<Dictionary<string, string>> Inputs => Regex.Matches(Html, "<input[^>]*>").Select(m =>
        Regex.Matches(m.Value, @"([\w-]+)=""([^""]*)""").ToDictionary(a => a.Groups[1].Value, a => WebUtility.HtmlDecode(a.Groups[2].Value)));

    async Task Load(Task<HttpResponseMessage> request)
    {
        Response = await request;
        Html = await Response.Content.ReadAsStringAsync();
        // Html is read first so a failure shows the body.
        Assert.True(Response.IsSuccessStatusCode, Html);
    }
}
