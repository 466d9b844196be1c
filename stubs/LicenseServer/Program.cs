// Stand-in for the licence web server, which can't be had here. It is not the real server: it
// answers the root URL, refuses every other call with 401, and grants no token and no licence, ever.
// Start it with: dotnet run --project stubs/LicenseServer -- --urls http://127.0.0.1:5099

LicenseServer.Build(args).Run();

public static class LicenseServer
{
    public static WebApplication Build(string[] args)
    {
        var app = WebApplication.Create(args);
        app.MapGet("/", () => Results.Ok());
        app.MapPost("/Account", () => Results.Unauthorized());
        app.MapGet("/Account/RefreshToken", () => Results.Unauthorized());
        app.MapPost("/License", () => Results.Unauthorized());
        app.MapPost("/Computer/Register", () => Results.Unauthorized());
        return app;
    }
}
