namespace Vallarix.LMS.WebService.Models.Login;

/// <summary>
/// Credentials posted as JSON to the Account endpoint.
/// </summary>
public class LoginRequest
{
    public string Login { get; set; } = string.Empty;
    public string Password { get; set; } = string.Empty;
}
