/*
 * Exercises AppLogic without a window. Items are added and edited through SetModelProp by model
 * key and id, and the tests read back the models, the component grouping and the safety metrics
 * AppLogic derives. The expected numbers trace FIT times mode ratio, reduced by any coverage, with
 * a function's lambda equal to its FIT times 1e-9. Later tests cover saving and reopening a
 * project, migrating a version 0 file, FIT data CSV parsing, ModelBase property clearing and the
 * debug sample data.
 */
using System.Globalization;
using System.Reflection;
using CsvHelper.Configuration;
using SafeFMEA.Logic;
using SafeFMEA.Models;
using SafeFMEA.Persistence;
using Xunit;

// AppLogic talks through the one default messenger, so tests must not run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SafeFMEA.Tests;

public class AppLogicTests
{
    /// <summary>
    /// xUnit builds a new class instance for each test, so every test starts from a fresh AppLogic.
    /// </summary>
    private readonly AppLogic _app = new AppLogic();

    /// <summary>
    /// Each edit goes through SetModelProp with the item's key and id, so it triggers the
    /// recomputation that the assertions then read.
    /// </summary>
    private void SetItem(int id, string property, object value) =>
        _app.SetModelProp(new ModelUid { Key = nameof(ItemModel), Id = id }, property, value);

    private ItemModel Item(int id) => (ItemModel)_app.GetModelById(nameof(ItemModel), id);

    /// <summary>
    /// Returns the id given by AddNewItem. Ids start at 0 in a fresh AppLogic, which is why the
    /// first test expects U1 to map to item 1 after item 0 is removed.
    /// </summary>
    private int AddItem(string name, double fit, double ratio)
    {
        int id = _app.AddNewItem();
        SetItem(id, nameof(ItemModel.Name), name);
        SetItem(id, nameof(ItemModel.ItemFit), fit);
        SetItem(id, nameof(ItemModel.ModeRatio), ratio);
        return id;
    }

    [Fact]
    public void Metrics_SeparateSafetyRelatedAndOtherComponents_AndFollowRemoval()
    {
        // U1 gets two failure modes of 100 FIT with ratio 0.5 each, and R1 gets 40 FIT. Only the
        // first U1 mode is a violation.
        int violation = AddItem("U1", 100, 0.5);
        AddItem("U1", 100, 0.5);
        AddItem("R1", 40, 1);
        SetItem(violation, nameof(ItemModel.SafetyViolation), true);

        var metrics = _app.SafetyMetrics;
        // 140 is 100 for U1 plus 40 for R1, so a component's FIT counts once however many modes it
        // has.
        Assert.Equal(140, metrics.TotalFailureRate);
        // U1 is safety related because one of its modes is a violation, so all of its 100 FIT land
        // on the safety side.
        Assert.Equal(100, metrics.TotalSafetyFailureRate);
        Assert.Equal(40, metrics.TotalNonSafetyFailureRate);
        // 50 is the violating mode's share, 100 * 0.5, with no coverage. The single-point metric
        // is 1 - 50 / 100 = 0.5, and with no latent violation the latent metric stays at 1.
        Assert.Equal(50, metrics.TotalSinglePointFailureRate);
        Assert.Equal(0.5, metrics.SinglePointFaultsMetric, 9);
        Assert.Equal(1, metrics.LatentFaultsMetric, 9);

        // Removing the violating mode leaves U1 with item 1 only and no violation, so all 140 FIT
        // become non-safety.
        _app.RemoveItems(new List<int> { violation });

        Assert.Equal(0, _app.SafetyMetrics.TotalSafetyFailureRate);
        Assert.Equal(140, _app.SafetyMetrics.TotalNonSafetyFailureRate);
        Assert.Equal(new[] { 1 }, _app.ComponentLogic.ComponentItemsMap["U1"]);
    }

    [Fact]
    public void LatentViolation_MakesTheComponentSafetyRelated_AndCountsItsLatentFit()
    {
        int id = AddItem("U1", 100, 0.5);
        SetItem(id, nameof(ItemModel.LatentSafetyMechanismCoverage), 0.6);
        SetItem(id, nameof(ItemModel.HasLatentSafetyViolation), true);

        // The latent violation alone makes U1 safety related. Its latent FIT is 100 * 0.5 * (1 -
        // 0.6) = 20, and the latent metric is 1 - 20 / 100 = 0.8.
        Assert.True(_app.ComponentLogic.ComponentCache["U1"].IsSafetyRelated);
        Assert.Equal(20, _app.SafetyMetrics.TotalLatentFailureRate, 9);
        Assert.Equal(0.8, _app.SafetyMetrics.LatentFaultsMetric, 9);
    }

    [Fact]
    public void FitAndRatioEdits_UpdateFunctionLambda_SinglePointFit_AndLatentFit()
    {
        int id = AddItem("U1", 200, 0.5);
        SetItem(id, nameof(ItemModel.LatentSafetyMechanismCoverage), 0.6);

        // Function 0 receives the item's 200 * 0.5 = 100 FIT as lambda 1e-7, FIT being failures
        // per 1e9 hours.
        Assert.Equal(1e-7, ((FunctionModel)_app.GetModelById(nameof(FunctionModel), 0)).Lambda, 15);
        // SinglePointFit is filled even though the item is not a violation. LatentFit is 100 * (1
        // - 0.6) = 40.
        Assert.Equal(100, Item(id).SinglePointFit);
        Assert.Equal(40, Item(id).LatentFit, 9);
    }

    [Fact]
    public void ControlledViolation_UsesItsMechanismCoverage_AndFollowsCoverageEdits()
    {
        var sm0 = new ModelUid { Key = nameof(SafetyMechanismModel), Id = 0 };
        int id = AddItem("U1", 100, 0.5);
        SetItem(id, nameof(ItemModel.SafetyViolation), true);
        SetItem(id, nameof(ItemModel.SafetyMechanismId), 0);
        // The coverage does not count yet because the item is not controlled, so its single-point
        // FIT stays at 100 * 0.5 = 50.
        _app.SetModelProp(sm0, nameof(SafetyMechanismModel.DiagnosticCoverage), 0.9);
        Assert.Equal(50, Item(id).SinglePointFit);

        // Once the item is controlled, its single-point FIT becomes 50 * (1 - 0.9) = 5.
        SetItem(id, nameof(ItemModel.SafetyControlled), true);
        Assert.Equal(5, Item(id).SinglePointFit, 9);

        // A coverage edit on the mechanism reaches the items that use it: 50 * (1 - 0.99) = 0.5,
        // and the metric total follows.
        _app.SetModelProp(sm0, nameof(SafetyMechanismModel.DiagnosticCoverage), 0.99);
        Assert.Equal(0.5, Item(id).SinglePointFit, 9);
        Assert.Equal(0.5, _app.SafetyMetrics.TotalSinglePointFailureRate, 9);
    }

    [Fact]
    public void RemovingAMechanismOrAGoal_ResetsTheItemsThatPointedAtIt()
    {
        int goal = _app.AddNewSafetyGoal();
        int id = AddItem("U1", 100, 0.5);
        SetItem(id, nameof(ItemModel.SafetyViolation), true);
        SetItem(id, nameof(ItemModel.SafetyControlled), true);
        SetItem(id, nameof(ItemModel.SafetyMechanismId), 0);
        SetItem(id, nameof(ItemModel.SafetyGoalId), goal);
        _app.SetModelProp(new ModelUid { Key = nameof(SafetyMechanismModel), Id = 0 }, nameof(SafetyMechanismModel.DiagnosticCoverage), 0.9);

        // Removing the mechanism and the goal resets the item's ids to NoRefId. Without coverage
        // its single-point FIT falls back to 50, and the mechanism list is left empty because
        // mechanism 0 was the only one.
        _app.RemoveSafetyMechanisms(new List<int> { 0 });
        _app.RemoveSafetyGoal(new List<int> { goal });

        Assert.Equal(ModelBase.NoRefId, Item(id).SafetyMechanismId);
        Assert.Equal(ModelBase.NoRefId, Item(id).SafetyGoalId);
        Assert.Equal(50, Item(id).SinglePointFit);
        Assert.Empty(_app.GetSafetyMechanismCollection());
    }

    [Fact]
    public void RenamingAnItem_MovesItToItsNewComponent()
    {
        int first = AddItem("U1", 10, 1);
        int second = AddItem("U1", 10, 1);

        // Renaming moves the item's id out of the U1 entry of ComponentItemsMap into a new U2
        // entry.
        SetItem(second, nameof(ItemModel.Name), "U2");

        Assert.Equal(new[] { first }, _app.ComponentLogic.ComponentItemsMap["U1"]);
        Assert.Equal(new[] { second }, _app.ComponentLogic.ComponentItemsMap["U2"]);
        // Once U1 has no items its key is dropped. Both items now sit in U2, whose 10 FIT count
        // once, so the total is 10, not 20.
        SetItem(first, nameof(ItemModel.Name), "U2");
        Assert.False(_app.ComponentLogic.ComponentItemsMap.ContainsKey("U1"));
        Assert.Equal(10, _app.SafetyMetrics.TotalFailureRate);
    }

    [Fact]
    public void FunctionIdChange_UpdatesTheLambdaOfBothFunctions()
    {
        int fun1 = _app.AddNewFunction();
        int id = AddItem("U1", 100, 1);

        // Moving the item from function 0 to fun1 recomputes both lambdas: 0 for the old function
        // and 100 FIT = 1e-7 for the new one.
        SetItem(id, nameof(ItemModel.FunctionId), fun1);

        Assert.Equal(0, ((FunctionModel)_app.GetModelById(nameof(FunctionModel), 0)).Lambda);
        Assert.Equal(1e-7, ((FunctionModel)_app.GetModelById(nameof(FunctionModel), fun1)).Lambda, 15);
    }

    [Fact]
    public void ProjectFile_SavedAndOpened_KeepsItemsAndSettings_AndNewIdsContinue()
    {
        int id = AddItem("U1", 100, 0.5);
        _app.Settings.Process = true;
        _app.UpdateFitData(new Dictionary<string, FitDataModel> { ["R1"] = new FitDataModel { Designator = "R1", Fit = 7 } });
        // Settings.FitData is filled from the loaded FIT data before saving, and the reopened
        // project is expected to offer R1 again.
        _app.Settings.FitData = _app.GetFitDataCollection().ToDictionary(x => x.Designator);

        var bytes = ProjectFileSerializer.Serialize(_app.GetProjectFileModel());
        // The project goes through bytes and migration, and a new AppLogic is built from the
        // result.
        var opened = new AppLogic(ProjectFileHelper.MaybeMigrateProjectFileModel(ProjectFileSerializer.Deserialize(bytes)));

        var item = (ItemModel)opened.GetModelById(nameof(ItemModel), id);
        // The derived SinglePointFit of 100 * 0.5 = 50 is present again after reopening.
        Assert.Equal(("U1", 100.0, 0.5, 50.0), (item.Name, item.ItemFit, item.ModeRatio, item.SinglePointFit));
        Assert.True(opened.Settings.Process);
        Assert.Equal(7, opened.GetFitDataModel("R1").Fit);
        Assert.Equal(new[] { "FUN0" }, opened.GetFunctionCollection().Select(x => x.Name));
        // Id counters carry over: the next item id is one past the saved item, and the next
        // function id is 1, after FUN0.
        Assert.Equal(id + 1, opened.AddNewItem());
        Assert.Equal(1, opened.AddNewFunction());
    }

    [Fact]
    public void VersionZeroFile_IsMigrated()
    {
        // The model is marked FileVersion 0 and holds one item that points at mechanism 3 and has
        // a latent coverage of 0.2.
        var model = new ProjectFileModel
        {
            FileVersion = 0,
            ItemModels = new Dictionary<int, ItemModel> { [0] = new ItemModel { Id = 0, ItemFit = 10, ModeRatio = 0.4, SafetyMechanismId = 3, LatentSafetyMechanismCoverage = 0.2 } },
            FunctionModels = new Dictionary<int, FunctionModel>(),
            DiagnosticModels = new Dictionary<int, DiagnosticModel>(),
            Settings = new SettingsModel { FitData = new Dictionary<string, FitDataModel>() }
        };

        // The model is serialised and read back first, so migration works on what a loaded file
        // gives.
        var app = new AppLogic(ProjectFileHelper.MaybeMigrateProjectFileModel(ProjectFileSerializer.Deserialize(ProjectFileSerializer.Serialize(model))));

        var item = (ItemModel)app.GetModelById(nameof(ItemModel), 0);
        // After migration the single-point FIT is 10 * 0.4 = 4, the mechanism id is cleared to
        // NoRefId, the latent coverage is 1 and no mechanisms exist.
        Assert.Equal(4, item.SinglePointFit, 9);
        Assert.Equal(ModelBase.NoRefId, item.SafetyMechanismId);
        Assert.Equal(1, item.LatentSafetyMechanismCoverage);
        Assert.Empty(app.GetSafetyMechanismCollection());
    }

    [Fact]
    public void FitDataCsv_ReadsCommaDecimals_AndReportsBadRowsWhileTheRestLoads()
    {
        // The rows are semicolon separated and hold a comma decimal, a dot decimal, a repeated R1
        // and a non-number.
        var csv = "Designator;FIT\nR1;1,5\nC1;2.25\nR1;9\nU1;many\n";

        var result = FitDataCsv.Parse(new StringReader(csv));

        // The two good rows load, and the repeated R1 keeps its first value of 1.5. The duplicate
        // is reported with a message ending in its designator, and the U1 row is reported too,
        // which makes two errors.
        Assert.Equal(new[] { "R1", "C1" }, result.Components.Keys);
        Assert.Equal(1.5, result.Components["R1"].Fit);
        Assert.Equal(2.25, result.Components["C1"].Fit);
        Assert.Equal(2, result.Errors.Count);
        Assert.EndsWith("Designator: R1", result.Errors[0]);
        Assert.Contains("U1", result.Errors[1]);
        var italian = new MemberMapData(null) { TypeConverterOptions = { CultureInfo = new CultureInfo("it-IT") } };
        // Under it-IT the comma is the decimal separator, and FlexibleDoubleConverter still yields
        // 1.5.
        Assert.Equal(1.5, new FlexibleDoubleConverter().ConvertFromString("1,5", null, italian));
    }

    [Fact]
    public void ModelBase_ClearsPropertiesByType_AndRejectsAnUnknownName()
    {
        var item = new ItemModel { Name = "U1", ItemFit = 3, SafetyViolation = true, FunctionId = 2 };

        // Clearing sets each property to its type's default: an empty string for text, 0 for
        // numbers and false for flags.
        item.ClearProperty(nameof(ItemModel.Name));
        item.ClearProperty(nameof(ItemModel.ItemFit));
        item.ClearProperty(nameof(ItemModel.SafetyViolation));
        item.ClearProperty(nameof(ItemModel.FunctionId));

        Assert.Equal((string.Empty, 0.0, false, 0), (item.Name, item.ItemFit, item.SafetyViolation, item.FunctionId));
        // A DateTime property is cleared to default(DateTime).
        var dated = new DatedModel();
        dated.ClearProperty(nameof(DatedModel.Created));
        Assert.Equal(default, dated.Created);
        // Unknown property names throw KeyNotFoundException on both set and get.
        Assert.Throws<KeyNotFoundException>(() => item.SetProperty("Colour", "red"));
        Assert.Throws<KeyNotFoundException>(() => item.GetProperty("Colour"));
    }

    /// <summary>
    /// This minimal ModelBase subclass must override the abstract Properties and Sensitivity.
    /// Created starts at the current time, so clearing it is visible.
    /// </summary>
    private class DatedModel : ModelBase
    {
        protected override Dictionary<string, PropertyInfo> Properties { get; set; }
        protected override Dictionary<string, string[]> Sensitivity { get; set; }
        public DateTime Created { get; set; } = DateTime.Now;
    }

    [Fact]
    public void PublicCallsWithoutAScreen_DebugInitReleaseInitAddNewItemAndLookups()
    {
        // DebugInit loads sample items ITEM0 to ITEM2, functions FUN0 and FUN1, mechanism 1 with
        // coverage 0.99 and three components.
        _app.DebugInit();
        Assert.Equal(new[] { "ITEM0", "ITEM1", "ITEM2" }, _app.GetItemCollection().Select(x => x.Name));
        Assert.Equal(new[] { "FUN0", "FUN1" }, _app.GetFunctionCollection().Select(x => x.Name));
        Assert.Equal(0.99, ((SafetyMechanismModel)_app.GetModelById(nameof(SafetyMechanismModel), 1)).DiagnosticCoverage);
        Assert.Equal(3, _app.ComponentLogic.ComponentCache.Count);

        // The Id 42 on the passed model is not kept; the new item gets the next id, 3.
        int id = _app.AddNewItem(new ItemModel { Id = 42, Name = "ITEM3", FunctionId = 1, ItemFit = 50, ModeRatio = 1 });
        Assert.Equal(3, id);
        // 50 FIT * 1 gives lambda 5e-8, both computed and stored on function 1. The expected total
        // of 50 is this item's FIT alone.
        Assert.Equal(5e-8, _app.ComputeFunctionLambda(1), 15);
        Assert.Equal(5e-8, ((FunctionModel)_app.GetModelById(nameof(FunctionModel), 1)).Lambda, 15);
        Assert.Equal(50, _app.SafetyMetrics.TotalFailureRate);
        // Unknown ids and unknown keys both return null rather than throwing.
        Assert.Null(_app.GetModelById(nameof(ItemModel), 99));
        Assert.Null(_app.GetModelById("Unknown", 0));

        // After UpdateFitData with one entry, the collection holds exactly that entry, and an
        // unknown designator returns null.
        _app.UpdateFitData(new Dictionary<string, FitDataModel> { ["C1"] = new FitDataModel { Designator = "C1", Fit = 3 } });
        Assert.Equal(3, _app.GetFitDataModel("C1").Fit);
        Assert.Null(_app.GetFitDataModel("R9"));
        Assert.Single(_app.GetFitDataCollection());

        // ReleaseInit empties the items and leaves only mechanism SM0.
        _app.ReleaseInit();
        Assert.Empty(_app.GetItemCollection());
        Assert.Equal(new[] { "SM0" }, _app.GetSafetyMechanismCollection().Select(x => x.Name));
    }
}
