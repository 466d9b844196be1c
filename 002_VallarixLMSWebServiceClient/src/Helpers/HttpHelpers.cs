/*
 * Turns an HttpRequestError value into a short English message. Each request process puts that
 * text in its response's ErrorMessage when HttpClient throws HttpRequestException.
 */
using System.Net.Http;

namespace Vallarix.LMS.WebService.Client.Helpers;

internal static class HttpHelpers
{
    /// <summary>
    /// Extension method. Any value without its own arm, HttpRequestError.Unknown included, falls to
    /// the discard and gives "Unknown error", so the result is never null.
    /// </summary>
    public static string HttpRequestErrorToString(this HttpRequestError error)
        => error switch
        {
            HttpRequestError.NameResolutionError => "Server name could not be resolved",
            HttpRequestError.ConnectionError => "Connection error",
            HttpRequestError.SecureConnectionError => "Secure connection error",
            HttpRequestError.HttpProtocolError => "HTTP protocol error",
            HttpRequestError.ExtendedConnectNotSupported => "Extended CONNECT not supported",
            HttpRequestError.VersionNegotiationError => "HTTP version negotiation error",
            HttpRequestError.UserAuthenticationError => "User authentication error",
            HttpRequestError.ProxyTunnelError => "Connection to the proxy tunnel failed",
            HttpRequestError.InvalidResponse => "Invalid or malformed response received",
            HttpRequestError.ResponseEnded => "Response ended prematurely",
            HttpRequestError.ConfigurationLimitExceeded => "Response exceeded a limit",
            _ => "Unknown error"
        };

}
