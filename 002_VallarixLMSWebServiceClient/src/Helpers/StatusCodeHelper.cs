/*
 * Maps HttpStatusCode values onto a small set of common codes and builds a failure message from
 * them. The request processes call HttpStatusCodeMessage when a response is not successful. It
 * works in two steps: EquivalentCode narrows the code, or gives null for codes outside the set,
 * and the message switch then picks its text from that result.
 */
using System.Net;

namespace Vallarix.LMS.WebService.Client.Helpers;

/// <summary>
/// Only seven status codes are named, and the number in each name is the HTTP code it stands for.
/// </summary>
internal enum EHttpCommonStatusCode
{
    Ok200,
    BadRequest400,
    Unauthorized401,
    Forbidden403,
    NotFound404,
    InternalServerError500,
    ServiceUnavailable503
}
    
    
internal static class StatusCodeHelper
{            
    /// <summary>
    /// Return the common enum equivalent for a given HttpStatusCode.
    /// If the code is not in the common list, return null.
    /// </summary>
    /// <param name="statusCode"></param>
    /// <returns></returns>
    public static EHttpCommonStatusCode? EquivalentCode(this HttpStatusCode statusCode)
        => statusCode switch
            {
                HttpStatusCode.OK => EHttpCommonStatusCode.Ok200,
                HttpStatusCode.BadRequest => EHttpCommonStatusCode.BadRequest400,
                HttpStatusCode.Unauthorized => EHttpCommonStatusCode.Unauthorized401,
                HttpStatusCode.Forbidden => EHttpCommonStatusCode.Forbidden403,
                HttpStatusCode.NotFound => EHttpCommonStatusCode.NotFound404,
                HttpStatusCode.InternalServerError => EHttpCommonStatusCode.InternalServerError500,
                HttpStatusCode.ServiceUnavailable => EHttpCommonStatusCode.ServiceUnavailable503,
                _ => null
            };

    /// <summary>
    /// Ok200 has no arm of its own, so a 200 reaches the discard and gets the generic text without
    /// a code. An unlisted code such as 502 maps to null, and its enum name goes into the text, for
    /// example "The request returned a failed status code BadGateway."
    /// </summary>
    public static string HttpStatusCodeMessage(this HttpStatusCode code)
    {
        return code.EquivalentCode() switch
        {
            EHttpCommonStatusCode.BadRequest400 => "Bad Request code 400.",
            EHttpCommonStatusCode.Unauthorized401 => "The user is not authorized 401.",
            EHttpCommonStatusCode.Forbidden403 => "The request resource is forbidden 403.",
            EHttpCommonStatusCode.NotFound404 => "The resource is not found 404.",
            EHttpCommonStatusCode.InternalServerError500 => "The server has an internal error 500.",
            EHttpCommonStatusCode.ServiceUnavailable503 => "The server is unavailable 503.",
            null => $"The request returned a failed status code {code}.",
            _ => "The request returned a failed status code"
        };
    }
}
