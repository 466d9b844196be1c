using System.Collections.Generic;

namespace Vallarix.LMS.LicenseManagement;

/// <summary>
/// Holds what a product tells the licence system about itself: its vendor, its feature, its version,
/// the features it asks for and its check interval.
/// </summary>
public class LicenseManager
{
    public string Vendor { get; }
    public string ProductId { get; }
    public string Version { get; }
    public IReadOnlyList<(string FeatureId, string FeatureName)> Features { get; }
    public int CheckInterval { get; }

    public LicenseManager(string vendor, string productId, string version,
        IReadOnlyList<(string FeatureId, string FeatureName)> features, int checkInterval)
    {
        Vendor = vendor;
        ProductId = productId;
        Version = version;
        Features = features;
        CheckInterval = checkInterval;
    }
}
