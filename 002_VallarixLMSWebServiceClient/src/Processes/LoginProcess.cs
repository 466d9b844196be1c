/*
 * Posts a login request as JSON and turns every outcome into a LoginAndRefreshTokenResponse
 * instead of throwing. On success the raw response body becomes the token, and on failure
 * ErrorMessage is set. ClmsClient.Login calls it with UrlConfiguration.LoginUrl.
 */
using Vallarix.LMS.WebService.Client.Helpers;
using Vallarix.LMS.WebService.Models;
using Vallarix.LMS.WebService.Models.Login;
using System;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace Vallarix.LMS.WebService.Client.Processes;
public static class LoginProcess
{
    public static async Task<LoginAndRefreshTokenResponse> Login(Uri endpointUrl, LoginRequest request)
    {
        // No Authorization header is added, unlike the token-based processes, because no token
        // exists yet at this point.
        using var client = new HttpClient();
        try
        {
            var response = await client.PostAsJsonAsync(endpointUrl, request);

            if (response.IsSuccessStatusCode)
            {
                // The whole body is taken as the token with no JSON parsing, so any quotes or
                // surrounding whitespace the server sends stay in it.
                var token = await response.Content.ReadAsStringAsync();
                // An empty or whitespace-only body on a 2xx status is still reported as a failure.
                if (!string.IsNullOrWhiteSpace(token))
                {
                    return new LoginAndRefreshTokenResponse()
                    {
                        ResponseType = EBasicResponseType.Success,
                        Token = token
                    };
                }
                else
                {
                    return new LoginAndRefreshTokenResponse()
                    {
                        ResponseType = EBasicResponseType.Failure,
                        ErrorMessage = "Authentication token not provided."
                    };
                }
            }
            else
            {
                return new LoginAndRefreshTokenResponse()
                {
                    ResponseType = EBasicResponseType.Failure,
                    ErrorMessage = response.StatusCode.HttpStatusCodeMessage()
                };
            }
        }
        catch (HttpRequestException hx)
        {
            // Transport failures are caught first so they get the mapped text; any other exception
            // falls through to its own message.
            return new LoginAndRefreshTokenResponse()
            {
                ResponseType = EBasicResponseType.Failure,
                ErrorMessage = hx.HttpRequestError.HttpRequestErrorToString()
            };
        }
        catch (Exception x)
        {
            return new LoginAndRefreshTokenResponse()
            {
                ResponseType = EBasicResponseType.Failure,
                ErrorMessage = x.Message
            };
        }
    }
}
