using SafeFMEA.Logic;
using SafeFMEA.Models;

namespace SafeFMEA.ViewModels
{
    /// <summary>
    /// One row of the report's Safety Summary table: one failure mode of a safety-related
    /// component. Values that do not apply to the mode are null.
    /// </summary>
    public class SafetySummaryItemViewModel
    {
        public string ComponentName { get; }
        public double ItemFit { get; }
        public string SafetyRelated { get; }
        public string FailureMode { get; }
        public double ModeRatio { get; }
        public string SafetyMechanismName { get; }
        public double? SafetyMechanismDiagnosticCoverage { get; }
        public double? SinglePointFit { get; }
        public bool HasLatentSafetyViolation { get; }
        public string LatentSafetyMechanismName { get; }
        public double? LatentSafetyMechanismCoverage { get; }
        public double? LatentFit { get; }

        public SafetySummaryItemViewModel(ItemModel item, AppLogic app)
        {
            ComponentName = item.Name;
            ItemFit = item.ItemFit;
            SafetyRelated = item.SafetyViolation ? "Yes" : "No";
            FailureMode = item.FailureMode;
            ModeRatio = item.ModeRatio;

            // The mechanism counts only when the mode is controlled and its id resolves.
            if (item.SafetyControlled && app.GetModelById(nameof(SafetyMechanismModel), item.SafetyMechanismId) is SafetyMechanismModel mechanism)
            {
                SafetyMechanismName = mechanism.Name;
                SafetyMechanismDiagnosticCoverage = mechanism.DiagnosticCoverage;
            }
            SinglePointFit = item.SafetyViolation ? item.SinglePointFit : null;

            HasLatentSafetyViolation = item.HasLatentSafetyViolation;
            LatentSafetyMechanismName = (app.GetModelById(nameof(SafetyMechanismModel), item.LatentSafetyMechanismId) as SafetyMechanismModel)?.Name;
            LatentSafetyMechanismCoverage = item.HasLatentSafetyViolation ? item.LatentSafetyMechanismCoverage : null;
            LatentFit = item.HasLatentSafetyViolation ? item.LatentFit : null;
        }
    }
}
