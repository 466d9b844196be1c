using Vallarix.LMS.WebService.Client.Helpers;
using Vallarix.LMS.WebService.Models.CheckLicenses;
using System;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace Vallarix.LMS.WebService.Client.Processes;
public static class CheckLicensesProcess
{
    /// <summary>
    /// Check the status of a collection of LMS licenses.
    /// </summary>
    /// <param name="endpointUrl">The endpoint at which to submit the request.</param>
    /// <param name="token">The client's current token. 
    /// If the token has expired, a new token must be produced
    /// before calling this function.</param>
    /// <param name="request">The request, containing the licenses to check.</param>
    /// <returns>The server's response.</returns>
    public static async Task<CheckLicensesResponse>  CheckLicenses(Uri endpointUrl, string token, 
        CheckLicensesRequest request)
    {
        // The bearer header goes on the client's defaults, so a per-call client keeps one token
        // from leaking into another request.
        using var client = new HttpClient();
        client.DefaultRequestHeaders.Add("Authorization", $"Bearer {token}");
        try
        {
            var response = await client.PostAsJsonAsync(endpointUrl, request);

            // On success the body is JSON. A literal null body deserializes to null and falls
            // through to the failure below.
            if (response.IsSuccessStatusCode)
            {
                // A body that is not valid JSON throws JsonException and is reported by the
                // general catch using the exception message.
                return await response.Content.ReadFromJsonAsync<CheckLicensesResponse>() ??
                    new CheckLicensesResponse()
                    {
                        ResponseType = ECheckLicensesResponseType.Failure,
                        ErrorMessage = "Invalid HTTP response format."
                    };
            }
            else
            {
                return new CheckLicensesResponse()
                {
                    ResponseType = ECheckLicensesResponseType.Failure,
                    ErrorMessage = response.StatusCode.HttpStatusCodeMessage()
                };
            }
        }
        catch (HttpRequestException hx)
        {
            // Covers DNS, connection and TLS failures raised by the send itself.
            return new CheckLicensesResponse()
            {
                ResponseType = ECheckLicensesResponseType.Failure,
                ErrorMessage = hx.HttpRequestError.HttpRequestErrorToString()
            };
        }
        catch (Exception x)
        {
            // Also catches cancellation and timeouts, so a timed-out call returns a failure
            // response instead of throwing.
            return new CheckLicensesResponse()
            {
                ResponseType = ECheckLicensesResponseType.Failure,
                ErrorMessage = x.Message
            };
        }
    }
}
