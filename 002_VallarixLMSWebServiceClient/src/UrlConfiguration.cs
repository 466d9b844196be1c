using System;
using Utilities.DotNet;

namespace Vallarix.LMS.WebService.Client;

/// <summary>
/// Helper class for supplying the application with API endpoint urls.
/// </summary>
internal class UrlConfiguration
{        
    /// <summary>
    /// Port used by UriUtilities.ParseUri when none is given in the server URL.
    /// </summary>
    public const int     D_DefaultHttpsPort = 7072;

    public  Uri RootUrl { get;}

    /// <summary>
    /// Relative paths resolve against RootUrl. If RootUrl has a path without a trailing slash, its
    /// last segment is replaced rather than extended.
    /// </summary>
    public Uri LoginUrl => new(RootUrl, "Account");
    public Uri RefreshTokenUrl => new (RootUrl, "Account/RefreshToken");
    public Uri CheckLicensesUrl => new(RootUrl, "License");
    public Uri RegisterComputerUrl => new(RootUrl, "Computer/Register");


    /// <summary>
    /// Make a configuration from a service url.
    /// </summary>
    /// <param name="rootUrl">The root url.</param>
    public UrlConfiguration(string rootUrl)
    {
        RootUrl = UriUtilities.ParseUri(rootUrl, null, D_DefaultHttpsPort);
    }
}
