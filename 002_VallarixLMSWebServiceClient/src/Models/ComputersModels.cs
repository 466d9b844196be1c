namespace Vallarix.LMS.WebService.Models.Computers;

/// <summary>
/// This computer's details, posted as JSON to the Computer/Register endpoint.
/// </summary>
public class RegisterComputerRequest
{
}

/// <summary>
/// The server's answer to a computer registration.
/// </summary>
public class RegisterComputerResponse
{
    public EBasicResponseType ResponseType { get; set; }
    public string? ErrorMessage { get; set; }
}
