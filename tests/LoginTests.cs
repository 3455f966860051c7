/*
 * Drives the login page over HTTP on a locally running site, with one cookie jar per test instance
 * so cookies carry across requests within a test. Client builds a fresh HttpClient on each access
 * with redirects off, so tests read redirect status codes and Location headers directly. Login
 * posts the form as a postback of clSubmit, and EndSession expires the session cookie to act like
 * a new browser session while the other cookies stay.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Xunit;

public class LoginTests
{
    private static readonly Uri Page = new Uri("http://127.0.0.1:8080/dymax.aspx");
    /// <summary>
    /// The password is left open so each test appends its own.
    /// </summary>
    private const String Jane = "tbUsername=jane%40contoso.com&tbPassword=";
    private readonly CookieContainer cookies = new CookieContainer();

    private HttpClient Client => new HttpClient(new HttpClientHandler { CookieContainer = cookies, AllowAutoRedirect = false });

    private Task<HttpResponseMessage> Login(String form)
    {
        return Client.PostAsync(Page, new StringContent("__EVENTTARGET=clSubmit&" + form, null, "application/x-www-form-urlencoded"));
    }

    private void EndSession()
    {
        // Throws if no session cookie has been received yet.
        cookies.GetCookies(Page)["ASP.NET_SessionId"].Expired = true;
    }

    [Fact]
    public async Task OpenShowsTheLoginForm()
    {
        String html = await Client.GetStringAsync(Page);
        Assert.Contains("<title>Login</title>", html);
        Assert.Contains("<a id=\"clHome\" href=\"/\">", html);
        Assert.Contains("src=\"/images/backgrounds/dymax_header.png\"", html);
        Assert.Contains("href=\"javascript:__doPostBack(&#39;clSubmit&#39;", html);
    }

    [Fact]
    public async Task LoginForwardsAndTheSessionSkipsTheLogin()
    {
        // Success is expected even though the username's case differs and the '+' signs
        // form-decode to a leading and trailing space.
        HttpResponseMessage login = await Login("tbUsername=Jane%40contoso.com&tbPassword=+Secret1+");
        Assert.Equal("/main.aspx", login.Headers.Location.OriginalString);
        // While the session lasts the page redirects; after EndSession it serves the form with
        // 200.
        Assert.Equal(HttpStatusCode.Redirect, (await Client.GetAsync(Page)).StatusCode);
        EndSession();
        Assert.Equal(HttpStatusCode.OK, (await Client.GetAsync(Page)).StatusCode);
    }

    [Theory]
    [InlineData(Jane, "Username and/or password is invalid.")]
    [InlineData(Jane + "Secret2", "Username and/or password is invalid.")]
    [InlineData("tbUsername=joe%40example.com&tbPassword=Secret2", "A valid Contoso e-mail address is required.")]
    public async Task FailedLoginShowsTheMessage(String form, String message)
    {
        // Both boxes are ticked, yet only one cookie may remain after the failed login.
        HttpResponseMessage login = await Login(form + "&cbRememberMe=on&cbKeepLoggedIn=on");
        // The message is expected inside an AddMessage call whose second argument is 20.
        Assert.Contains("AddMessage(\"" + message + "\", 20,", await login.Content.ReadAsStringAsync());
        Assert.Single(cookies.GetCookies(Page));
    }

    [Fact]
    public async Task RememberMeFillsTheUsernameInANewSession()
    {
        await Login(Jane + "Secret1&cbRememberMe=on");
        EndSession();
        String html = await Client.GetStringAsync(Page);
        Assert.Contains("value=\"jane@contoso.com\"", html);
        Assert.Contains("id=\"cbRememberMe\" type=\"checkbox\" checked=\"checked\"", html);
        // Logging in with the box unticked is expected to leave only one cookie.
        await Login(Jane + "Secret1");
        Assert.Single(cookies.GetCookies(Page));
    }

    [Fact]
    public async Task KeepMeOnlineLogsInANewSessionUntilUnticked()
    {
        await Login(Jane + "Secret1&cbRememberMe=on&cbKeepLoggedIn=on");
        EndSession();
        Assert.Equal("/main.aspx", (await Client.GetAsync(Page)).Headers.Location.OriginalString);
        // Expiring only Password still redirects because the session started by the cookie login
        // is alive.
        cookies.GetCookies(Page)["Password"].Expired = true;
        Assert.Equal(HttpStatusCode.Redirect, (await Client.GetAsync(Page)).StatusCode);
        EndSession();
        await Login(Jane + "Secret1&cbRememberMe=on");
        // Logging in with only Remember me ticked is expected to remove the KeepMeLoggedIn cookie.
        Assert.Null(cookies.GetCookies(Page)["KeepMeLoggedIn"]);
    }
}
