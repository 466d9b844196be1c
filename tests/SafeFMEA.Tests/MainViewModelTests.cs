/*
 * Tests MainViewModel through its commands, property setters and project paths. Each test checks
 * that an edit reaches the AppLogic model and that derived text, indexes, lambdas and metrics come
 * back to the view models. MainViewModelTestBase gives each test a fresh view model and a
 * temporary directory, both torn down in Dispose, and PdfReportTests builds on the same base.
 * Opening a project rebuilds the row view models, so tests that save and reopen must read their
 * rows again from Items.
 */
using SafeFMEA.Models;
using SafeFMEA.ViewModels;
using Xunit;

namespace SafeFMEA.Tests;

/// <summary>
/// Drives MainViewModel as MainWindow does: commands, view model setters and file names.
/// </summary>
public abstract class MainViewModelTestBase : IDisposable
{
    protected readonly MainViewModel _vm = new MainViewModel();
    /// <summary>
    /// Each test gets its own temporary directory, which Dispose removes along with its files.
    /// </summary>
    protected readonly string _dir = Directory.CreateTempSubdirectory("safefmea").FullName;

    public void Dispose()
    {
        // Detach unregisters this view model's messages, so it no longer reacts to messages sent
        // in later tests.
        _vm.Detach();
        Directory.Delete(_dir, true);
    }

    protected ItemViewModel AddItem(string name, double fit, double ratio)
    {
        // The command takes no parameter and appends the new row, so that row is the last one in
        // Items.
        _vm.AddItemCommand.Execute(null);
        var item = _vm.Items.Last();
        item.Name = name;
        item.ItemFit = fit;
        item.ModeRatio = ratio;
        return item;
    }

    /// <summary>
    /// Reads the model behind a row by its Id, to check that the row's setters reached AppLogic.
    /// </summary>
    protected ItemModel Model(ItemViewModel item) => (ItemModel)_vm.AppLogic.GetModelById(nameof(ItemModel), item.Id);

    /// <summary>
    /// Without text only the path is returned, for files that the code under test writes.
    /// </summary>
    protected string File(string name, string text = null)
    {
        var path = Path.Combine(_dir, name);
        if (text != null) System.IO.File.WriteAllText(path, text);
        return path;
    }
}

public class MainViewModelTests : MainViewModelTestBase
{
    [Fact]
    public void Start_ShowsTheDefaultFunctionDiagnosticAndMechanism()
    {
        Assert.Empty(_vm.Items);
        Assert.Equal(new[] { "FUN0" }, _vm.FunctionNames);
        Assert.Equal(new[] { "DIAG0" }, _vm.DiagnosticNames);
        Assert.Equal(new[] { "SM0" }, _vm.SafetyMechanismNames);
        Assert.Empty(_vm.SafetyGoalNames);
        Assert.Equal(new[] { "FUN0" }, _vm.Functions.Select(x => x.Name));
    }

    [Fact]
    public void ItemEdits_ReachTheModel_AndTheDerivedValuesComeBack()
    {
        var item = AddItem("U1", 100, 0.4);
        item.SafetyViolation = true;

        Assert.Equal(("U1", 100.0, 0.4, true), (Model(item).Name, Model(item).ItemFit, Model(item).ModeRatio, Model(item).SafetyViolation));
        // Fit shows the product and its factors, 100 * 0.4 = 40. Function 0's lambda of 4e-8 is
        // those 40 FIT, and as a violation with no mechanism all 40 FIT are single-point.
        Assert.Equal("40 (100 * 0.4)", item.Fit);
        Assert.Equal("Violation", item.Safety);
        Assert.Equal(4e-8, _vm.Functions[0].Lambda, 15);
        Assert.Equal(40, _vm.SafetyMetrics.TotalSinglePointFailureRate, 9);

        // The command takes the rows to remove as its parameter, and lambda and totals drop back
        // to 0.
        _vm.RemoveItemsCommand.Execute(new List<ItemViewModel> { item });
        Assert.Empty(_vm.Items);
        Assert.Equal(0, _vm.Functions[0].Lambda);
        Assert.Equal(0, _vm.SafetyMetrics.TotalFailureRate);
    }

    [Fact]
    public void CopyAndPaste_AddsACopyOfTheSelectedItem()
    {
        _vm.SelectedItem = AddItem("U1", 100, 0.5);
        _vm.CopyItemCommand.Execute(null);
        // FailureMode changes after copying, yet the pasted row carries "Short", so the copied
        // values are taken when pasting, not when copying.
        _vm.SelectedItem.FailureMode = "Short";

        _vm.PasteItemCommand.Execute(null);

        var pasted = _vm.Items.Last();
        Assert.Equal(2, _vm.Items.Count);
        Assert.NotEqual(_vm.SelectedItem.Id, pasted.Id);
        Assert.Equal(("U1", 100.0, "Short"), (pasted.Name, pasted.ItemFit, pasted.FailureMode));
        // Two rows of 100 * 0.5 put 100 FIT on function 0, which is lambda 1e-7.
        Assert.Equal(1e-7, _vm.Functions[0].Lambda, 15);
    }

    [Fact]
    public void Functions_AddRenameAndRemove_AreFollowedByTheItems()
    {
        var item = AddItem("U1", 100, 1);
        _vm.AddFunctionCommand.Execute(null);
        // A new function shows up at once in the row's FunctionNames.
        Assert.Equal(new[] { "FUN0", "FUN1" }, item.FunctionNames);

        // Index 1 maps to function id 1. Renaming and describing the function through its view
        // model reaches the model and the row's FunctionName, and the row's 100 FIT moves from
        // FUN0 to this function.
        item.FunctionIndex = 1;
        _vm.Functions[1].Name = "Drive";
        _vm.Functions[1].Description = "Moves the axle";

        Assert.Equal(1, Model(item).FunctionId);
        Assert.Equal("Drive", item.FunctionName);
        Assert.Equal("Moves the axle", ((FunctionModel)_vm.AppLogic.GetModelById(nameof(FunctionModel), 1)).Description);
        Assert.Equal(1e-7, _vm.Functions[1].Lambda, 15);
        Assert.Equal(0, _vm.Functions[0].Lambda);

        _vm.SelectedFunction = _vm.Functions[0];
        _vm.RemoveFunctionCommand.Execute(null);

        // With FUN0 gone, Drive is the only entry, so the row's index becomes 0.
        Assert.Equal(new[] { "Drive" }, item.FunctionNames);
        Assert.Equal(0, item.FunctionIndex);
        Assert.Equal(new[] { "Drive" }, _vm.Functions.Select(x => x.Name));
        // A row added now gets index -1, meaning it points at no listed function.
        Assert.Equal(-1, AddItem("U2", 1, 1).FunctionIndex);
    }

    [Fact]
    public void Diagnostics_AddEditAndRemove_AndAnItemPicksOne()
    {
        var item = AddItem("U1", 10, 1);
        _vm.AddDiagnosticCommand.Execute(null);

        item.DiagnosticIndex = 1;

        Assert.Equal(new[] { "DIAG0", "DIAG1" }, item.DiagnosticNames);
        Assert.Equal(1, Model(item).DiagnosticId);
        Assert.Equal("DIAG1", item.DiagnosticName);

        // Edits through Diagnostics[1] reach the model, and the new name replaces DIAG1 both in
        // the row's list and in its selected name.
        _vm.Diagnostics[1].Name = "Watchdog";
        _vm.Diagnostics[1].Mechanism = "Hardware";
        _vm.Diagnostics[1].DetectionTime = 0.001;
        _vm.Diagnostics[1].NotificationTime = 0.01;

        var model = (DiagnosticModel)_vm.AppLogic.GetModelById(nameof(DiagnosticModel), 1);
        Assert.Equal(("Watchdog", "Hardware", 0.001, 0.01), (model.Name, model.Mechanism, model.DetectionTime, model.NotificationTime));
        Assert.Equal(new[] { "DIAG0", "Watchdog" }, item.DiagnosticNames);
        Assert.Equal("Watchdog", item.DiagnosticName);

        var path = File("project.sfmea");
        _vm.SaveProject(path);
        // Opening rebuilds the rows and the diagnostic view models, so the old row reference is
        // replaced by Items[0].
        _vm.OpenProject(path);
        var opened = _vm.Diagnostics[1];
        Assert.Equal(("Watchdog", "Hardware", 0.001, 0.01), (opened.Name, opened.Mechanism, opened.DetectionTime, opened.NotificationTime));
        Assert.Equal("Watchdog", _vm.Items[0].DiagnosticName);
        item = _vm.Items[0];

        _vm.SelectedDiagnostic = _vm.Diagnostics[1];
        _vm.RemoveDiagnosticCommand.Execute(null);

        Assert.Equal(new[] { "DIAG0" }, _vm.Diagnostics.Select(x => x.Name));
        // Removing the picked diagnostic leaves the row at -1, and that survives a save and
        // reopen.
        Assert.Equal(-1, item.DiagnosticIndex);
        _vm.SaveProject(path);
        _vm.OpenProject(path);
        Assert.Equal(-1, _vm.Items[0].DiagnosticIndex);
    }

    [Fact]
    public void MechanismCoverageEdit_ReachesTheItemsAndTheMetrics()
    {
        var item = AddItem("U1", 100, 0.5);
        item.SafetyViolation = true;
        item.SafetyControlled = true;
        // Index 0 is SM0, picked before SM1 is added. SM0 is then renamed Watchdog and given
        // coverage 0.9.
        item.SafetyMechanismIndex = 0;
        _vm.AddSafetyMechanismCommand.Execute(null);

        _vm.SafetyMechanisms[0].Name = "Watchdog";
        _vm.SafetyMechanisms[0].DiagnosticCoverage = 0.9;

        // "(SM)" marks a controlled mode that has a mechanism. Its single-point FIT is 100 * 0.5 *
        // (1 - 0.9) = 5, and the metric is 1 - 5 / 100 = 0.95.
        Assert.Equal("Controlled (SM)", item.Safety);
        Assert.Equal(new[] { "Watchdog", "SM1" }, item.SafetyMechanismNames);
        Assert.Equal(5, Model(item).SinglePointFit, 9);
        Assert.Equal(5, _vm.SafetyMetrics.TotalSinglePointFailureRate, 9);
        Assert.Equal(0.95, _vm.SafetyMetrics.SinglePointFaultsMetric, 9);

        _vm.SelectedSafetyMechanism = _vm.SafetyMechanisms[0];
        // Removing the mechanism leaves the mode controlled but uncovered: index -1, the label
        // "Controlled" and 50 single-point FIT again.
        _vm.RemoveSafetyMechanismCommand.Execute(null);

        Assert.Equal(-1, item.SafetyMechanismIndex);
        Assert.Equal("Controlled", item.Safety);
        Assert.Equal(50, _vm.SafetyMetrics.TotalSinglePointFailureRate, 9);
    }

    [Fact]
    public void SafetyGoals_AddEditAndRemove_AreFollowedByTheItems()
    {
        var item = AddItem("U1", 10, 1);
        item.SafetyViolation = true;
        // No goal exists at the start, so the added goal is index 0 and id 0.
        _vm.AddSafetyGoalCommand.Execute(null);
        _vm.SafetyGoals[0].Name = "No unintended motion";
        _vm.SafetyGoals[0].Goal = "ASIL B";

        item.SafetyGoalIndex = 0;

        Assert.Equal(0, Model(item).SafetyGoalId);
        Assert.Equal("No unintended motion", item.SafetyGoalName);
        Assert.Equal("ASIL B", ((SafetyGoalModel)_vm.AppLogic.GetModelById(nameof(SafetyGoalModel), 0)).Goal);

        _vm.SelectedSafetyGoal = _vm.SafetyGoals[0];
        // Removing the goal clears the model's SafetyGoalId to NoRefId and the row's index to -1.
        _vm.RemoveSafetyGoalCommand.Execute(null);

        Assert.Empty(_vm.SafetyGoals);
        Assert.Equal(ModelBase.NoRefId, Model(item).SafetyGoalId);
        Assert.Equal(-1, item.SafetyGoalIndex);
    }

    [Fact]
    public void FitDataImport_ReportsBadRows_LinksItems_AndClearsAVanishedDesignator()
    {
        var item = AddItem("U1", 1, 1);
        // Only the C1;oops row is an error. R1's "12,5" loads as a comma decimal, and the
        // designators list R1 and U1 in file order.
        _vm.ImportFitData(File("fit.csv", "Designator;FIT\nR1;12,5\nC1;oops\nU1;30\n"));

        Assert.Single(_vm.FitDataErrors);
        Assert.Equal(new[] { "R1", "U1" }, item.ComponentDesignators);

        // Linking the row and picking index 1, which is U1, replaces the typed 1 with U1's FIT of
        // 30 in the row and the model. That 30 * 1 is counted as single-point although the row is
        // no violation, and the total is 30.
        item.IsLinkedItem = true;
        item.ComponentDesignatorIndex = 1;

        Assert.Equal(30, item.ItemFit);
        Assert.Equal(("U1", 30.0), (Model(item).ComponentDesignator, Model(item).ItemFit));
        Assert.Equal((30.0, 30.0), (Model(item).SinglePointFit, _vm.SafetyMetrics.TotalFailureRate));

        // Reimporting with a new FIT for U1 updates the linked row, giving 40 everywhere.
        _vm.ImportFitData(File("new.csv", "Designator;FIT\nU1;40\n"));

        Assert.Equal((40.0, 40.0), (Model(item).SinglePointFit, _vm.SafetyMetrics.TotalFailureRate));

        // A file without U1 clears the row's designator and index but leaves the FIT at its last
        // value, 40. A clean import also empties the error list.
        _vm.ImportFitData(File("other.csv", "Designator;FIT\nR1;12,5\n"));

        Assert.Empty(_vm.FitDataErrors);
        Assert.Equal(-1, item.ComponentDesignatorIndex);
        Assert.Equal(string.Empty, Model(item).ComponentDesignator);
        Assert.Equal(40, item.ItemFit);
    }

    [Fact]
    public void SaveAndOpen_RebuildsTheViewModelsFromTheFile()
    {
        var item = AddItem("U1", 100, 0.5);
        item.Severity = 3;
        _vm.AddFunctionCommand.Execute(null);
        item.FunctionIndex = 1;
        _vm.ImportFitData(File("fit.csv", "Designator;FIT\nU1;100\n"));
        item.IsLinkedItem = true;
        item.ComponentDesignatorIndex = 0;
        _vm.Process = true;
        var path = File("project.sfmea");

        _vm.SaveProject(path);
        _vm.OpenProject(path);

        var opened = Assert.Single(_vm.Items);
        // Opening builds new row objects. Edits to the new row reach the model, while the old row
        // keeps its 100.
        Assert.NotSame(item, opened);
        Assert.Equal(("U1", 100.0, 3.0, "FUN1", "U1", true), (opened.Name, opened.ItemFit, opened.Severity, opened.FunctionName, opened.ComponentDesignator, opened.IsLinkedItem));
        Assert.Equal(new[] { "FUN0", "FUN1" }, _vm.Functions.Select(x => x.Name));
        Assert.True(_vm.Process);
        // ProjectPath now holds the opened file.
        Assert.Equal(path, _vm.ProjectPath);

        opened.ItemFit = 50;
        Assert.Equal(50, Model(opened).ItemFit);
        Assert.Equal(100, item.ItemFit);
    }

    [Fact]
    public void Settings_ReachTheItemsRisk()
    {
        var item = AddItem("U1", 10, 1);
        item.Severity = 2;
        item.Occurrence = 3;
        item.Detection = 4;
        var raised = new List<string>();
        item.PropertyChanged += (_, e) => raised.Add(e.PropertyName);

        // Risk is 2 * 3 * 4 = 24. With Diagnostic off it drops to 6, which is Severity times
        // Occurrence, 2 * 3, and the row raises PropertyChanged for Risk.
        Assert.Equal(24, item.Risk);
        _vm.Diagnostic = false;

        Assert.False(_vm.AppLogic.Settings.Diagnostic);
        Assert.Contains("Risk", raised);
        Assert.Equal(6, item.Risk);
    }
}
