using System;

namespace Utilities.DotNet;

public static class UriUtilities
{
    /// <summary>
    /// Parse a server URL into an absolute Uri. A URL without a scheme gets
    /// <paramref name="defaultScheme"/> ("https" when null), and one without an explicit port gets
    /// <paramref name="defaultPort"/>. The path is kept as given. An empty or malformed URL throws
    /// UriFormatException.
    /// </summary>
    public static Uri ParseUri(string url, string? defaultScheme, int defaultPort)
    {
        if (string.IsNullOrWhiteSpace(url))
            throw new UriFormatException("The server URL is empty.");

        var text = url.Trim();
        if (!text.Contains("://"))
            text = $"{defaultScheme ?? "https"}://{text}";

        var uri = new Uri(text, UriKind.Absolute);

        // The port is explicit when a colon follows the host (after any user info, and after the
        // closing bracket of an IPv6 address).
        var authority = text[(text.IndexOf("://") + 3)..].Split('/', '?', '#')[0];
        var host = authority[(authority.LastIndexOf('@') + 1)..];
        if (host.LastIndexOf(':') > host.LastIndexOf(']'))
            return uri;

        return new UriBuilder(uri) { Port = defaultPort }.Uri;
    }
}
