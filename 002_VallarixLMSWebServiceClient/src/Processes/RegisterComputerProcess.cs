using Vallarix.LMS.WebService.Client.Helpers;
using Vallarix.LMS.WebService.Models;
using Vallarix.LMS.WebService.Models.Computers;
using System;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace Vallarix.LMS.WebService.Client.Processes;
public static class RegisterComputerProcess
{
    /// <summary>
    /// Register the current computer with the license service.
    /// </summary>
    /// <param name="endpointUrl">The endpoint at which to submit the request.</param>
    /// <param name="token">The client's current token. 
    /// If the token has expired, a new token must be produced
    /// before calling this function.</param>
    /// <param name="request">The registration request.</param>
    /// <returns>The registration response.</returns>
    public static async Task<RegisterComputerResponse> RegisterComputer(Uri endpointUrl, string token,
        RegisterComputerRequest request)
    {
        using var client = new HttpClient();
        // The bearer header is set before the try block, so a token containing characters invalid
        // in a header value throws out of this method uncaught.
        client.DefaultRequestHeaders.Add("Authorization", $"Bearer {token}");

        try
        {
            var response = await client.PostAsJsonAsync(endpointUrl, request);

            if (response.IsSuccessStatusCode)
            {
                // The server's JSON is returned as is, so a 2xx reply can still carry a Failure
                // ResponseType set by the server.
                return await response.Content.ReadFromJsonAsync<RegisterComputerResponse>() ??
                    new RegisterComputerResponse()
                    {
                        ResponseType = EBasicResponseType.Failure,
                        ErrorMessage = "Error reading the response from the server."
                    };
            }
            else
            {
                // Non-success statuses never read the body, so any server error detail is replaced
                // by the generic status text.
                return new RegisterComputerResponse()
                {
                    ResponseType = EBasicResponseType.Failure,
                    ErrorMessage = response.StatusCode.HttpStatusCodeMessage()
                };
            }
        }
        catch (HttpRequestException hx)
        {
            // Transport errors become readable text via HttpRequestErrorToString.
            return new RegisterComputerResponse()
            {
                ResponseType = EBasicResponseType.Failure,
                ErrorMessage = hx.HttpRequestError.HttpRequestErrorToString()
            };
        }
        catch (Exception x)
        {
            return new RegisterComputerResponse()
            {
                ResponseType = EBasicResponseType.Failure,
                ErrorMessage = x.Message
            };
        }
    }
}
