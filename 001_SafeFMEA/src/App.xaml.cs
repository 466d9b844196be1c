using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows;
using Vallarix.LMS.LicenseManagement;

namespace SafeFMEA;

/// <summary>
/// Interaction logic for App.xaml
/// </summary>
public partial class App : Application
{
    public const string SAFEFMEA_FEATURE_ID = "SafeFMEA";
    public static LicenseManager LicenseManager { get; } = new LicenseManager(
        "Vallarix", 
        SAFEFMEA_FEATURE_ID, 
        Assembly.GetExecutingAssembly().GetName().Version!.ToString(),
        [(SAFEFMEA_FEATURE_ID, SAFEFMEA_FEATURE_ID)],
        60);

    public static string Version { get; }
    public static string Copyright { get; }

    static App()
    {
        var fileVersionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly()!.Location);
        string version = $"{fileVersionInfo.ProductMajorPart}.{fileVersionInfo.ProductMinorPart}";

        if (fileVersionInfo.ProductBuildPart > 0)
        {
            version += $".{fileVersionInfo.ProductBuildPart}";
        }

        if (fileVersionInfo.ProductPrivatePart > 0)
        {
            version += $"-rc{fileVersionInfo.ProductPrivatePart}";
        }

        Version = version;
        Copyright = fileVersionInfo.LegalCopyright!;
    }

    public static string? Arg { get; set; }

    protected override void OnStartup(StartupEventArgs e)
    {
        base.OnStartup(e);

        // Only the first argument is kept; with none, Arg stays null.
        if (e.Args.Any())
        {
            Arg = e.Args[0];
        }
    }
}
