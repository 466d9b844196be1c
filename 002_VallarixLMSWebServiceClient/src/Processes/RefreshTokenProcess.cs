using Vallarix.LMS.WebService.Client.Helpers;
using Vallarix.LMS.WebService.Models;
using System;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace Vallarix.LMS.WebService.Client.Processes;
public static class RefreshTokenProcess
{
    /// <summary>
    /// Request a fresh token from the server, that will
    /// have an expiration time of a full login period.
    /// The refresh process is necessary in the case of token corruption or expiration.
    /// </summary>
    /// <param name="endpointUrl">The endpoint at which to submit the refresh request.</param>
    /// <param name="currentToken">The client's current token.</param>
    /// <returns> The response. 
    /// If the refresh is successful, a token will be returned.
    /// </returns>
    public static async Task<LoginAndRefreshTokenResponse> RefreshToken(Uri endpointUrl, string currentToken)
    {
        using var client = new HttpClient();
        // Refresh authenticates with the current token as the bearer credential. No login or
        // password is sent.
        client.DefaultRequestHeaders.Add("Authorization", $"Bearer {currentToken}");
        
        try
        {
            // Refresh uses GET, while login uses POST. The endpoint must accept GET for this call
            // to work.
            var response = await client.GetAsync(endpointUrl);            

            if (response.IsSuccessStatusCode)
            {
                // As with login, the new token is the plain response body, not JSON.
                var token = await response.Content.ReadAsStringAsync();
                // A success status with a blank body still counts as failure, so the caller never
                // receives an empty token.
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
                // A rejected or expired current token typically shows up here as a 401 message.
                return new LoginAndRefreshTokenResponse()
                {
                    ResponseType = EBasicResponseType.Failure,
                    ErrorMessage = response.StatusCode.HttpStatusCodeMessage()
                };
            }
        }
        catch (HttpRequestException hx)
        {
            // Network-level failures are reported through the readable HttpRequestError text.
            return new LoginAndRefreshTokenResponse()
            {
                ResponseType = EBasicResponseType.Failure,
                ErrorMessage = hx.HttpRequestError.HttpRequestErrorToString()
            };
        }
        catch (Exception x)
        {
            // Timeouts and other unexpected errors end up here with the raw exception message.
            return new LoginAndRefreshTokenResponse()
            {
                ResponseType = EBasicResponseType.Failure,
                ErrorMessage = x.Message
            };
        }
    }
}
