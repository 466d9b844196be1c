/*
 * Tests a license-service client against local HTTP servers. A shared fixture builds LicenseServer
 * on loopback port 0, starts it and reads back the address the server actually bound. The first
 * test class reuses that single instance for all its tests through IClassFixture, and checks that
 * login, token refresh, license checks and computer registration each turn the server's refusal
 * into a failure response carrying the Refused text. A second class, with no fixture, covers a
 * closed port, a status code outside the common list, URI parsing defaults and malformed
 * addresses.
 */
using System.Net;
using System.Net.Sockets;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Utilities.DotNet;
using Vallarix.LMS.WebService.Client;
using Vallarix.LMS.WebService.Models;
using Vallarix.LMS.WebService.Models.CheckLicenses;
using Vallarix.LMS.WebService.Models.Computers;
using Xunit;

namespace Vallarix.LMS.WebService.Client.Tests;

/// <summary>
/// The licence-server stand-in from stubs/, started once on a free loopback port.
/// </summary>
public sealed class LicenseServerFixture : IAsyncLifetime
{
    /// <summary>
    /// Set in InitializeAsync, which xUnit runs before any test receives the fixture, so
    /// DisposeAsync can rely on it being assigned.
    /// </summary>
    private WebApplication _app = default!;
    public string Url { get; private set; } = "";

    public async Task InitializeAsync()
    {
        // Port 0 lets the operating system pick a free port, so concurrent test runs do not
        // collide; the real port is known only after start.
        _app = LicenseServer.Build(["--urls", "http://127.0.0.1:0"]);
        Url = await StartAsync(_app);
    }

    public async Task DisposeAsync() => await _app.DisposeAsync();

    public static async Task<string> StartAsync(WebApplication app)
    {
        await app.StartAsync();
        return app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First();
    }
}

public class ClmsClientTests(LicenseServerFixture server) : IClassFixture<LicenseServerFixture>
{
    private const string Refused = "The user is not authorized 401.";

    [Fact]
    public async Task IsServiceOnline_IsTrueWhenTheRootAnswers()
    {
        Assert.True(await new ClmsClient(server.Url).IsServiceOnline());
    }

    [Fact]
    public async Task Login_RefusedByTheServer_IsAFailureWithTheStatusText()
    {
        var response = await new ClmsClient(server.Url).Login("someone", "secret");
        Assert.Equal(EBasicResponseType.Failure, response.ResponseType);
        Assert.Equal(Refused, response.ErrorMessage);
        Assert.Null(response.Token);
    }

    [Fact]
    public async Task RefreshToken_RefusedByTheServer_IsAFailureWithTheStatusText()
    {
        var response = await new ClmsClient(server.Url).RefreshToken("stale");
        Assert.Equal(EBasicResponseType.Failure, response.ResponseType);
        Assert.Equal(Refused, response.ErrorMessage);
    }

    [Fact]
    public async Task CheckLicenses_RefusedByTheServer_IsAFailureWithTheStatusText()
    {
        var response = await new ClmsClient(server.Url).CheckLicenses(new CheckLicensesRequest(), "stale");
        Assert.Equal(ECheckLicensesResponseType.Failure, response.ResponseType);
        Assert.Equal(Refused, response.ErrorMessage);
    }

    [Fact]
    public async Task RegisterComputer_RefusedByTheServer_IsAFailureWithTheStatusText()
    {
        var response = await new ClmsClient(server.Url).RegisterComputer(new RegisterComputerRequest(), "stale");
        Assert.Equal(EBasicResponseType.Failure, response.ResponseType);
        Assert.Equal(Refused, response.ErrorMessage);
    }
}

public class ClmsClientErrorTests
{
    [Fact]
    public async Task NothingListening_LoginReportsAConnectionError_AndIsServiceOnlineThrows()
    {
        // Binding to port 0 and stopping at once yields a port that was free a moment ago, so the
        // client finds nothing listening there.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        var client = new ClmsClient($"http://127.0.0.1:{port}");

        var response = await client.Login("someone", "secret");

        Assert.Equal(EBasicResponseType.Failure, response.ResponseType);
        Assert.Equal("Connection error", response.ErrorMessage);
        // Login folds the connection failure into its response, whereas IsServiceOnline lets the
        // HttpRequestException escape.
        await Assert.ThrowsAsync<HttpRequestException>(client.IsServiceOnline);
    }

    [Fact]
    public async Task StatusOutsideTheCommonList_IsNamedInTheMessage()
    {
        await using var app = WebApplication.Create(["--urls", "http://127.0.0.1:0"]);
        // 429 maps to HttpStatusCode.TooManyRequests, and the expected message names that enum
        // member instead of using a fixed text.
        app.MapPost("/Account", () => Results.StatusCode(429));
        var url = await LicenseServerFixture.StartAsync(app);

        var response = await new ClmsClient(url).Login("someone", "secret");

        Assert.Equal("The request returned a failed status code TooManyRequests.", response.ErrorMessage);
    }

    [Fact]
    public void ParseUri_FillsInSchemeAndPort_AndKeepsAGivenPortAndPath()
    {
        // With no scheme the host gets https and the supplied port; the third case shows an
        // explicit port and path are kept over the default 7072.
        Assert.Equal(new Uri("https://licences.example:7072/"), UriUtilities.ParseUri("licences.example", null, 7072));
        Assert.Equal(new Uri("http://licences.example:7072/"), UriUtilities.ParseUri("licences.example", "http", 7072));
        Assert.Equal(new Uri("http://127.0.0.1:5099/api/"), UriUtilities.ParseUri("http://127.0.0.1:5099/api/", null, 7072));
    }

    [Fact]
    public void MalformedUrl_FailsInTheConstructor()
    {
        // A space in the host and an empty string both fail in the constructor, before any request
        // is sent.
        Assert.Throws<UriFormatException>(() => new ClmsClient("http://bad host:port"));
        Assert.Throws<UriFormatException>(() => new ClmsClient(""));
    }
}
