/*
 * Builds a small project with a controlled violation, a latent-only mode, a plain mode and a
 * non-safety component. It exports the project as a PDF and reads the file back to check the
 * outline of chapters, then checks the Safety Summary rows. A second export with many more
 * functions checks that a chapter spills over onto extra pages.
 */
using PdfSharpCore.Pdf;
using PdfSharpCore.Pdf.IO;
using Xunit;

namespace SafeFMEA.Tests;

public class PdfReportTests : MainViewModelTestBase
{
    [Fact]
    public void ExportPdf_WritesEveryChapter_AndSummarisesTheSafetyRelatedModes()
    {
        // This U1 mode of 100 * 0.5 is covered by SM0 at 0.9, so its single-point FIT is 5.
        var controlled = AddItem("U1", 100, 0.5);
        controlled.FailureMode = "Stuck";
        controlled.SafetyViolation = true;
        controlled.SafetyControlled = true;
        controlled.SafetyMechanismIndex = 0;
        _vm.SafetyMechanisms[0].DiagnosticCoverage = 0.9;
        var latent = AddItem("U1", 100, 0.3);
        var uid = new ModelUid(Model(latent));
        // The latent fields are set on the model by name through SetModelProp. Latent FIT is 100 *
        // 0.3 * (1 - 0.6) = 12.
        _vm.AppLogic.SetModelProp(uid, "LatentSafetyMechanismId", 0);
        _vm.AppLogic.SetModelProp(uid, "LatentSafetyMechanismCoverage", 0.6);
        _vm.AppLogic.SetModelProp(uid, "HasLatentSafetyViolation", true);
        AddItem("U1", 100, 0.2);
        // R1 has no violation, so it is filed under Non-Safety Violations and gets no summary row.
        AddItem("R1", 5, 1);
        _vm.AddSafetyGoalCommand.Execute(null);
        _vm.SaveProject(File("Brake ECU.sfmea"));
        var path = File("report.pdf");

        _vm.ExportPdf(path);

        // Import mode is enough to read the outline and the page count.
        using var pdf = PdfReader.Open(path, PdfDocumentOpenMode.Import);
        var root = Assert.Single(pdf.Outlines);
        Assert.Equal("SafeFMEA Report", root.Title);
        Assert.Equal(new[] { "Functions", "Diagnostics", "Safety Goals", "Safety Mechanisms", "Components", "Safety-Involved Components", "Safety Summary", "Metrics" },
            root.Outlines.Select(x => x.Title));
        var components = root.Outlines.First(x => x.Title == "Components").Outlines;
        Assert.Equal(new[] { "Non-Safety Violations", "Safety Violations" }, components.Select(x => x.Title));
        Assert.Equal(new[] { "R1" }, components[0].Outlines.Select(x => x.Title));
        Assert.Equal(new[] { "U1" }, components[1].Outlines.Select(x => x.Title));

        // The rows cover all three U1 modes in the order they were added. Modes without a
        // violation have a null SinglePointFit, and those without a latent violation have null
        // latent coverage and FIT.
        var rows = _vm.SafetySummaryItems();
        Assert.Equal(3, rows.Count);
        Assert.All(rows, x => Assert.Equal(("U1", 100.0), (x.ComponentName, x.ItemFit)));
        Assert.Equal(("Yes", "Stuck", 0.5, "SM0", 0.9, false), (rows[0].SafetyRelated, rows[0].FailureMode, rows[0].ModeRatio,
            rows[0].SafetyMechanismName, rows[0].SafetyMechanismDiagnosticCoverage, rows[0].HasLatentSafetyViolation));
        Assert.Equal(5, rows[0].SinglePointFit.Value, 9);
        // Row 0's latent mechanism id was never set and does not resolve, so its name is null.
        Assert.Equal((string)null, rows[0].LatentSafetyMechanismName);
        Assert.Null(rows[0].LatentFit);
        Assert.Equal(("No", null, null, null, true, "SM0", 0.6), (rows[1].SafetyRelated, rows[1].SafetyMechanismName, rows[1].SafetyMechanismDiagnosticCoverage,
            rows[1].SinglePointFit, rows[1].HasLatentSafetyViolation, rows[1].LatentSafetyMechanismName, rows[1].LatentSafetyMechanismCoverage));
        Assert.Equal(12, rows[1].LatentFit.Value, 9);
        Assert.Equal(("No", null, null, false, null, null), (rows[2].SafetyRelated, rows[2].SinglePointFit, rows[2].SafetyMechanismName,
            rows[2].HasLatentSafetyViolation, rows[2].LatentSafetyMechanismCoverage, rows[2].LatentFit));

        // A chapter longer than a page goes on as many PDF pages as it needs.
        for (int i = 0; i < 60; i++)
            _vm.AddFunctionCommand.Execute(null);
        // Sixty more functions make the Functions chapter run past one page.
        _vm.ExportPdf(File("long.pdf"));
        using var longPdf = PdfReader.Open(File("long.pdf"), PdfDocumentOpenMode.Import);
        Assert.True(longPdf.PageCount > pdf.PageCount);
    }
}
