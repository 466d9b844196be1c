namespace Vallarix.LMS.WebService.Models.CheckLicenses;

/// <summary>
/// Outcome of a licence check.
/// </summary>
public enum ECheckLicensesResponseType
{
    Success,
    Failure
}

/// <summary>
/// The licences to check, posted as JSON to the License endpoint.
/// </summary>
public class CheckLicensesRequest
{
}

/// <summary>
/// The server's answer to a licence check.
/// </summary>
public class CheckLicensesResponse
{
    public ECheckLicensesResponseType ResponseType { get; set; }
    public string? ErrorMessage { get; set; }
}
