namespace Vallarix.LMS.WebService.Models;

/// <summary>
/// Outcome of a login, refresh or registration call.
/// </summary>
public enum EBasicResponseType
{
    Success,
    Failure
}

/// <summary>
/// Reply to Login and RefreshToken: the token on success, a readable message on failure.
/// </summary>
public class LoginAndRefreshTokenResponse
{
    public EBasicResponseType ResponseType { get; set; }
    public string? Token { get; set; }
    public string? ErrorMessage { get; set; }
}
