// Example: dotnet run --project examples/ClmsClientExample -- <server url> <login> <password>
using Vallarix.LMS.WebService.Client;
using Vallarix.LMS.WebService.Models.CheckLicenses;
using Vallarix.LMS.WebService.Models.Computers;

// With fewer than three arguments (server URL, login, password) the usage line is printed and the
// process exits with code 1.
if (args.Length < 3)
{
    Console.WriteLine("Usage: ClmsClientExample <server url> <login> <password>");
    return 1;
}

var client = new ClmsClient(args[0]);

// If the server cannot be reached this call throws. The message is printed and the later calls
// still run.
try
{
    Console.WriteLine($"IsServiceOnline: {await client.IsServiceOnline()}");
}
catch (Exception x)
{
    Console.WriteLine($"IsServiceOnline: {x.Message}");
}

var login = await client.Login(args[1], args[2]);
Console.WriteLine($"Login: {login.ResponseType} {login.ErrorMessage}");

// A failed login leaves Token null, so the refresh is sent an empty token.
var refresh = await client.RefreshToken(login.Token ?? string.Empty);
Console.WriteLine($"RefreshToken: {refresh.ResponseType} {refresh.ErrorMessage}");

// The refreshed token is preferred and the login token is the fallback.
var token = refresh.Token ?? login.Token ?? string.Empty;
var licenses = await client.CheckLicenses(new CheckLicensesRequest(), token);
Console.WriteLine($"CheckLicenses: {licenses.ResponseType} {licenses.ErrorMessage}");

var computer = await client.RegisterComputer(new RegisterComputerRequest(), token);
Console.WriteLine($"RegisterComputer: {computer.ResponseType} {computer.ErrorMessage}");
// The exit code is 0 whatever the server answered.
return 0;
