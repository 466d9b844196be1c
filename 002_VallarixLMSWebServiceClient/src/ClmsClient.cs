using Vallarix.LMS.WebService.Client.Processes;
using Vallarix.LMS.WebService.Models.Login;
using Vallarix.LMS.WebService.Models.Computers;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Vallarix.LMS.WebService.Models;
using Vallarix.LMS.WebService.Models.CheckLicenses;

namespace Vallarix.LMS.WebService.Client
{
    /// <summary>
    /// Thin facade over the process classes. Each call builds its own HttpClient, so the instance
    /// holds only the parsed endpoint URLs.
    /// </summary>
    public class ClmsClient
    {
        private readonly UrlConfiguration m_apiUrlConfig;

        /// <summary>
        /// Open a session to the server at <paramref name="serverUrl"/>.
        /// </summary>
        /// <param name="serverUrl">The URL to log in to. Use "https" for SSL encrypted connections.</param>
        public ClmsClient(string serverUrl)
        {
            // Parsing happens once here, so a malformed server URL fails at construction rather
            // than on the first request.
            m_apiUrlConfig = new UrlConfiguration(serverUrl);
        }

        
        /// <summary>
        /// Login to the license server using a login and password.
        /// This process logs the user to the server and returns the token on success.
        /// To refresh the login, call <see cref="RefreshToken"/>.
        /// </summary>
        /// <param name="user">The login user.</param>
        /// <param name="password">The user's password.</param>
        /// <returns></returns>
        public async Task<LoginAndRefreshTokenResponse>Login(string user, string password)
        {
            var request = new LoginRequest
            {
                Login = user,
                Password = password
            };

            // Login sends no bearer header. It is the only call that needs no token.
            return await LoginProcess.Login(m_apiUrlConfig.LoginUrl, request);
        }

        /// <summary>
        /// Obtain a new token for the license server.
        /// </summary>
        /// <returns></returns>
        public async Task<LoginAndRefreshTokenResponse>RefreshToken(string token)
        {            
            // The token passed in is sent as the bearer credential, so it must still be accepted
            // by the server for the refresh to succeed.
            return await RefreshTokenProcess.RefreshToken(m_apiUrlConfig.RefreshTokenUrl, token);
        }


        /// <summary>
        /// Check the status of a collection of LMS licenses.
        /// Updated licenses are returned.
        /// <para>
        /// Requires a valid token.
        /// </para>
        /// </summary>
        /// <param name="request">The licenses to check.</param>
        /// <param name="token">The client's current token.</param>
        /// <returns></returns>
        public async Task<CheckLicensesResponse> CheckLicenses(CheckLicensesRequest request, string token)
        {
            // Failures come back as a response with an error message rather than as an exception,
            // so callers must check ResponseType.
            return await CheckLicensesProcess.CheckLicenses(m_apiUrlConfig.CheckLicensesUrl, token, request);
        }

        /// <summary>
        /// Register this computer and details with the license service.
        /// </summary>
        /// <returns></returns>
        public async Task<RegisterComputerResponse> RegisterComputer(RegisterComputerRequest request, string token)
        {
            return await RegisterComputerProcess.RegisterComputer(m_apiUrlConfig.RegisterComputerUrl, token, request);
        }

        /// <summary>
        /// Test whether the current server is online and available.
        /// </summary>
        /// <returns></returns>
        public async Task<bool> IsServiceOnline()
        {
            // Unlike the other calls, this has no try/catch, so a network failure surfaces as an
            // exception instead of a false result.
            using var client = new HttpClient();
            var response = await client.GetAsync(m_apiUrlConfig.RootUrl);
            // Any 2xx from the root URL counts as online. Redirects followed by HttpClient are
            // judged on the final response.
            return response.IsSuccessStatusCode;
        }
    }
}
