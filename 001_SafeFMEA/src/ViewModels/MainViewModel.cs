/*
 * Builds the main window's state from an AppLogic and keeps it in step through AppLogic's
 * messenger. Collection messages add or drop view models, name-change messages rebuild the lists
 * that items pick from, and a metrics message replaces SafetyMetrics. Load installs an AppLogic
 * and is used both by the constructor and by OpenProject. OpenProject builds the new AppLogic
 * first and only then detaches the old registrations, so a file that fails to read or parse leaves
 * the current project in place. Name lists are rebuilt before the item view models are created,
 * and each rebuild is announced to the items through a ViewModelChangeMessage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using GalaSoft.MvvmLight.Command;
using SafeFMEA.Logic;
using SafeFMEA.Messages;
using SafeFMEA.Models;
using SafeFMEA.Models.PdfRepository;
using SafeFMEA.Persistence;

namespace SafeFMEA.ViewModels
{
    /// <summary>
    /// The main window's view model. It holds the AppLogic, keeps a view model for each model
    /// through AppLogic's messages, and keeps the name lists that the items choose from. It uses
    /// no WPF type: the window asks for file names and hands them on.
    /// </summary>
    public class MainViewModel : ViewModelBase
    {
        private static Dictionary<string, PropertyInfo> _properties = null;
        protected override Dictionary<string, PropertyInfo> Properties { get; set; } = _properties;

        private AppLogic _app;

        public MainViewModel()
        {
            // The command lambdas read the _app field when they run, not when they are built, so
            // they act on whatever AppLogic Load installed last, including one from a later
            // OpenProject.
            AddItemCommand = new RelayCommand(() => _app.AddNewItem());
            RemoveItemsCommand = new RelayCommand<IList>(RemoveItems);
            CopyItemCommand = new RelayCommand(CopyItem);
            PasteItemCommand = new RelayCommand(() => _app.PasteItem());
            AddFunctionCommand = new RelayCommand(() => _app.AddNewFunction());
            RemoveFunctionCommand = new RelayCommand(() => Remove(SelectedFunction?.Id, _app.RemoveFunctions));
            AddDiagnosticCommand = new RelayCommand(() => _app.AddNewDiagnostic());
            RemoveDiagnosticCommand = new RelayCommand(() => Remove(SelectedDiagnostic?.Id, _app.RemoveDiagnostics));
            AddSafetyMechanismCommand = new RelayCommand(() => _app.AddNewSafetyMechanism());
            RemoveSafetyMechanismCommand = new RelayCommand(() => Remove(SelectedSafetyMechanism?.Id, _app.RemoveSafetyMechanisms));
            AddSafetyGoalCommand = new RelayCommand(() => _app.AddNewSafetyGoal());
            RemoveSafetyGoalCommand = new RelayCommand(() => Remove(SelectedSafetyGoal?.Id, _app.RemoveSafetyGoal));

            // The window starts on a new AppLogic built without a project file.
            Load(new AppLogic());
        }

        public AppLogic AppLogic => _app;

        /// <summary>
        /// The project file last opened or saved; null before that.
        /// </summary>
        public string ProjectPath { get; private set; }

        #region Collections

        public ObservableCollection<ItemViewModel> Items { get; } = new ObservableCollection<ItemViewModel>();
        public ObservableCollection<FunctionViewModel> Functions { get; } = new ObservableCollection<FunctionViewModel>();
        public ObservableCollection<DiagnosticViewModel> Diagnostics { get; } = new ObservableCollection<DiagnosticViewModel>();
        public ObservableCollection<SafetyMechanismViewModel> SafetyMechanisms { get; } = new ObservableCollection<SafetyMechanismViewModel>();
        public ObservableCollection<SafetyGoalViewModel> SafetyGoals { get; } = new ObservableCollection<SafetyGoalViewModel>();

        public ItemViewModel SelectedItem { get; set; }
        public FunctionViewModel SelectedFunction { get; set; }
        public DiagnosticViewModel SelectedDiagnostic { get; set; }
        public SafetyMechanismViewModel SelectedSafetyMechanism { get; set; }
        public SafetyGoalViewModel SelectedSafetyGoal { get; set; }

        #endregion

        #region Name lists

        public IList<string> ComponentDesignators { get; private set; }
        public Dictionary<string, int> ComponentDesignatorMap { get; private set; }
        public IList<string> FunctionNames { get; private set; }
        public Dictionary<int, int> FunctionMap { get; private set; }
        public IList<string> DiagnosticNames { get; private set; }
        public Dictionary<int, int> DiagnosticMap { get; private set; }
        public IList<string> SafetyMechanismNames { get; private set; }
        public Dictionary<int, int> SafetyMechanismMap { get; private set; }
        public IList<string> SafetyGoalNames { get; private set; }
        public Dictionary<int, int> SafetyGoalMap { get; private set; }

        #endregion

        public SafetyMetricsModel SafetyMetrics { get; private set; }

        /// <summary>
        /// The row errors of the last FIT data import, for the window to show.
        /// </summary>
        public List<string> FitDataErrors { get; private set; } = new List<string>();

        #region Settings

        /// <summary>
        /// Each setting writes through to AppLogic.Settings, then both notifies the view and sends
        /// a ModelChangeMessage&lt;SettingsModel&gt; so that other listeners on the messenger see
        /// it. There is no equality check, so assigning the current value still notifies and sends.
        /// </summary>
        public bool Product { get => _app.Settings.Product; set { _app.Settings.Product = value; SettingChanged(nameof(Product), value); } }
        public bool Component { get => _app.Settings.Component; set { _app.Settings.Component = value; SettingChanged(nameof(Component), value); } }
        public bool Safety { get => _app.Settings.Safety; set { _app.Settings.Safety = value; SettingChanged(nameof(Safety), value); } }
        public bool Iso26262Mode { get => _app.Settings.Iso26262Mode; set { _app.Settings.Iso26262Mode = value; SettingChanged(nameof(Iso26262Mode), value); } }
        public bool Diagnostic { get => _app.Settings.Diagnostic; set { _app.Settings.Diagnostic = value; SettingChanged(nameof(Diagnostic), value); } }
        public bool Function { get => _app.Settings.Function; set { _app.Settings.Function = value; SettingChanged(nameof(Function), value); } }
        public bool Process { get => _app.Settings.Process; set { _app.Settings.Process = value; SettingChanged(nameof(Process), value); } }

        private void SettingChanged(string property, bool value)
        {
            RaisePropChanged(property);
            _app.Messenger.Send(new ModelChangeMessage<SettingsModel> { Sender = _app.Settings, Property = property, Value = value });
        }

        #endregion

        #region Commands

        public RelayCommand AddItemCommand { get; }
        public RelayCommand<IList> RemoveItemsCommand { get; }
        public RelayCommand CopyItemCommand { get; }
        public RelayCommand PasteItemCommand { get; }
        public RelayCommand AddFunctionCommand { get; }
        public RelayCommand RemoveFunctionCommand { get; }
        public RelayCommand AddDiagnosticCommand { get; }
        public RelayCommand RemoveDiagnosticCommand { get; }
        public RelayCommand AddSafetyMechanismCommand { get; }
        public RelayCommand RemoveSafetyMechanismCommand { get; }
        public RelayCommand AddSafetyGoalCommand { get; }
        public RelayCommand RemoveSafetyGoalCommand { get; }

        private void RemoveItems(IList selected)
        {
            // A null selection does nothing, and only ItemViewModel entries count. ToList reads
            // the whole selection before AppLogic is called, so the removal does not run while the
            // selection is still being enumerated; the resulting removal messages then shrink
            // Items.
            if (selected != null)
                _app.RemoveItems(selected.OfType<ItemViewModel>().Select(x => x.Id).ToList());
        }

        /// <summary>
        /// AppLogic keeps the stored model itself, so a paste picks up edits made after the copy.
        /// </summary>
        private void CopyItem()
        {
            // Nothing is copied when no item is selected. The model is looked up by the type name
            // and the selected item's Id.
            if (SelectedItem != null)
                _app.CopyItem(_app.GetModelById(nameof(ItemModel), SelectedItem.Id) as ItemModel);
        }

        private static void Remove<T>(int? id, Func<List<int>, List<T>> remove)
        {
            // A null id means nothing of that kind is selected, so no removal call is made.
            // Otherwise the single id is wrapped in a list, and the list the removal returns is
            // ignored.
            if (id.HasValue)
                remove(new List<int> { id.Value });
        }

        #endregion

        #region Files

        public void OpenProject(string path)
        {
            // The file is read, deserialized, migrated and turned into an AppLogic before anything
            // here changes, so an exception leaves the current AppLogic, its view models and
            // ProjectPath as they were.
            var model = ProjectFileHelper.MaybeMigrateProjectFileModel(ProjectFileSerializer.Deserialize(File.ReadAllBytes(path)));
            var app = new AppLogic(model);
            // Detach must run while _app still points at the old AppLogic, because it unregisters
            // from that AppLogic's messenger; only then does Load swap _app.
            Detach();
            ProjectPath = path;
            // ProjectPath is not raised separately here, because Load ends with an empty-name
            // notification that refreshes every binding.
            Load(app);
        }

        public void SaveProject(string path)
        {
            // ProjectPath changes only after serialization and the write succeed, so a failed save
            // keeps the earlier path.
            File.WriteAllBytes(path, ProjectFileSerializer.Serialize(_app.GetProjectFileModel()));
            ProjectPath = path;
            RaisePropChanged(nameof(ProjectPath));
        }

        /// <summary>
        /// The settings keep the imported data, so a saved project holds it.
        /// </summary>
        public void ImportFitData(string path)
        {
            // If parsing throws, nothing else changes. Otherwise the new error list replaces the
            // last import's list, and the path is stored before the components reach AppLogic.
            var result = FitDataCsv.ParseFile(path);
            FitDataErrors = result.Errors;
            _app.Settings.FitDataPath = path;
            _app.UpdateFitData(result.Components);
            RaisePropChanged(nameof(FitDataErrors));
        }

        public void ExportPdf(string path)
        {
            // The report title is the project file name without its extension, so brake.sfmea
            // gives brake. Before any open or save the title is SafeFMEA.
            var title = ProjectPath == null ? "SafeFMEA" : Path.GetFileNameWithoutExtension(ProjectPath);

            // Sections are written between OpenDocument and CloseDocument. Functions, diagnostics,
            // goals and mechanisms come from AppLogic, while the components table takes the Items
            // view models with the Process and Diagnostic settings.
            var pdf = new FmeaPdfRepository();
            pdf.OpenDocument(path);
            pdf.AddPresentation(title);
            pdf.AddFunctions(_app.GetFunctionCollection().ToList());
            pdf.AddDiagnostics(_app.GetDiagnosticCollection().ToList());
            pdf.AddSafetyGoals(_app.GetSafetyGoalCollection().ToList());
            pdf.AddSafetyMechanism(_app.GetSafetyMechanismCollection().ToList());
            pdf.AddComponents(Items.ToList(), _app.Settings.Process, _app.Settings.Diagnostic, false);
            pdf.AddSafetyInvolvedComponents(SafetyRelatedItems());
            pdf.AddSummaryTable(SafetySummaryItems());
            pdf.AddMetrics(_app.SafetyMetrics);
            pdf.CloseDocument();
        }

        /// <summary>
        /// The items of the components that are safety related, in item order.
        /// </summary>
        private List<ItemViewModel> SafetyRelatedItems()
        {
            var components = _app.ComponentLogic.ComponentCache;
            // An item with a null name is looked up under the empty string, which is how
            // ComponentLogic keys nameless items. Items whose name has no component entry are left
            // out.
            return Items.Where(x => components.TryGetValue(x.Name ?? string.Empty, out var c) && c.IsSafetyRelated).ToList();
        }

        /// <summary>
        /// The rows of the report's Safety Summary table.
        /// </summary>
        public List<SafetySummaryItemViewModel> SafetySummaryItems() =>
            SafetyRelatedItems().Select(x => new SafetySummaryItemViewModel(_app.GetModelById(nameof(ItemModel), x.Id) as ItemModel, _app)).ToList();

        #endregion

        #region Messages

        /// <summary>
        /// Takes the AppLogic, builds the name lists before the item view models that read them,
        /// and registers for its messages.
        /// </summary>
        private void Load(AppLogic app)
        {
            // _app must be set first, because every name list builder and view model constructor
            // below reads it.
            _app = app;
            UpdateComponentDesignators();
            UpdateFunctionNames();
            UpdateDiagnosticNames();
            UpdateSafetyMechanismNames();
            UpdateSafetyGoalNames();

            // The collections are cleared and refilled rather than replaced, so bindings to these
            // get-only ObservableCollection instances stay valid across project loads.
            Functions.Clear();
            Diagnostics.Clear();
            SafetyMechanisms.Clear();
            SafetyGoals.Clear();
            Items.Clear();
            foreach (var model in _app.GetFunctionCollection()) Functions.Add(new FunctionViewModel(model, _app));
            foreach (var model in _app.GetDiagnosticCollection()) Diagnostics.Add(new DiagnosticViewModel(model, _app));
            foreach (var model in _app.GetSafetyMechanismCollection()) SafetyMechanisms.Add(new SafetyMechanismViewModel(model, _app));
            foreach (var model in _app.GetSafetyGoalCollection()) SafetyGoals.Add(new SafetyGoalViewModel(model, _app));
            foreach (var model in _app.GetItemCollection()) Items.Add(new ItemViewModel(model, this, _app));
            // The view picks up this metrics object through the empty-name notification at the end
            // of Load.
            SafetyMetrics = _app.SafetyMetrics;

            var messenger = _app.Messenger;
            // Handlers go on the new AppLogic's messenger; when a project is opened, OpenProject
            // has already called Detach for the old one.
            messenger.Register<CollectionChangeMessage<ItemModel>>(this, ReceiveItemsChange);
            messenger.Register<CollectionChangeMessage<FunctionModel>>(this, ReceiveFunctionsChange);
            messenger.Register<CollectionChangeMessage<DiagnosticModel>>(this, ReceiveDiagnosticsChange);
            messenger.Register<CollectionChangeMessage<SafetyMechanismModel>>(this, ReceiveSafetyMechanismsChange);
            messenger.Register<CollectionChangeMessage<SafetyGoalModel>>(this, ReceiveSafetyGoalsChange);
            messenger.Register<CollectionChangeMessage<string, FitDataModel>>(this, ReceiveFitDataChange);
            messenger.Register<ModelChangeMessage<FunctionModel>>(this, ReceiveFunctionChange);
            messenger.Register<ModelChangeMessage<DiagnosticModel>>(this, ReceiveDiagnosticChange);
            messenger.Register<ModelChangeMessage<SafetyMechanismModel>>(this, ReceiveSafetyMechanismChange);
            messenger.Register<ModelChangeMessage<SafetyGoalModel>>(this, ReceiveSafetyGoalChange);
            messenger.Register<ModelChangeMessage<SafetyMetricsModel>>(this, ReceiveSafetyMetricsChange);

            // An empty name refreshes every binding.
            RaisePropChanged(string.Empty);
        }

        /// <summary>
        /// Unregisters this view model and every view model it holds.
        /// </summary>
        public override void Detach()
        {
            // Unregistering this recipient drops all of its message registrations at once; each
            // child view model then drops its own.
            _app.Messenger.Unregister(this);
            foreach (var vm in Items) vm.Detach();
            foreach (var vm in Functions) vm.Detach();
            foreach (var vm in Diagnostics) vm.Detach();
            foreach (var vm in SafetyMechanisms) vm.Detach();
            foreach (var vm in SafetyGoals) vm.Detach();
        }

        private void ReceiveItemsChange(CollectionChangeMessage<ItemModel> e)
        {
            // Items need no name list rebuild here, because no list is built from item names.
            UpdateCollection(Items, e.Added, e.Removed, x => x.Id, model => new ItemViewModel(model, this, _app), vm => vm.Id);
        }

        private void ReceiveFunctionsChange(CollectionChangeMessage<FunctionModel> e)
        {
            UpdateCollection(Functions, e.Added, e.Removed, x => x.Id, model => new FunctionViewModel(model, _app), vm => vm.Id);
            // The name list is rebuilt after the view models change, so that items see functions
            // that were added or removed.
            UpdateFunctionNames();
        }

        private void ReceiveDiagnosticsChange(CollectionChangeMessage<DiagnosticModel> e)
        {
            UpdateCollection(Diagnostics, e.Added, e.Removed, x => x.Id, model => new DiagnosticViewModel(model, _app), vm => vm.Id);
            UpdateDiagnosticNames();
        }

        private void ReceiveSafetyMechanismsChange(CollectionChangeMessage<SafetyMechanismModel> e)
        {
            UpdateCollection(SafetyMechanisms, e.Added, e.Removed, x => x.Id, model => new SafetyMechanismViewModel(model, _app), vm => vm.Id);
            UpdateSafetyMechanismNames();
        }

        private void ReceiveSafetyGoalsChange(CollectionChangeMessage<SafetyGoalModel> e)
        {
            UpdateCollection(SafetyGoals, e.Added, e.Removed, x => x.Id, model => new SafetyGoalViewModel(model, _app), vm => vm.Id);
            UpdateSafetyGoalNames();
        }

        /// <summary>
        /// A FIT data change only affects the designator list and its index map.
        /// </summary>
        private void ReceiveFitDataChange(CollectionChangeMessage<string, FitDataModel> e) => UpdateComponentDesignators();

        private void ReceiveFunctionChange(ModelChangeMessage<FunctionModel> e)
        {
            // Only a Name change alters the function name list; changes to other properties do not
            // rebuild it.
            if (e.Property == nameof(FunctionModel.Name)) UpdateFunctionNames();
        }

        private void ReceiveDiagnosticChange(ModelChangeMessage<DiagnosticModel> e)
        {
            if (e.Property == nameof(DiagnosticModel.Name)) UpdateDiagnosticNames();
        }

        private void ReceiveSafetyMechanismChange(ModelChangeMessage<SafetyMechanismModel> e)
        {
            if (e.Property == nameof(SafetyMechanismModel.Name)) UpdateSafetyMechanismNames();
        }

        private void ReceiveSafetyGoalChange(ModelChangeMessage<SafetyGoalModel> e)
        {
            if (e.Property == nameof(SafetyGoalModel.Name)) UpdateSafetyGoalNames();
        }

        private void ReceiveSafetyMetricsChange(ModelChangeMessage<SafetyMetricsModel> e)
        {
            // The message's sender becomes the metrics object that is shown, replacing the one
            // taken in Load.
            SafetyMetrics = e.Sender;
            RaisePropChanged(nameof(SafetyMetrics));
        }

        /// <summary>
        /// Adds a view model for each added model, and detaches and drops the view model of each
        /// removed one.
        /// </summary>
        private static void UpdateCollection<TModel, TViewModel>(ObservableCollection<TViewModel> collection, List<TModel> added, List<TModel> removed,
            Func<TModel, int> modelId, Func<TModel, TViewModel> create, Func<TViewModel, int> viewModelId) where TViewModel : ViewModelBase
        {
            // A null list counts as empty, so a message that only adds or only removes needs just
            // one list. Additions are handled before removals.
            foreach (var model in added ?? new List<TModel>())
                collection.Add(create(model));
            foreach (var model in removed ?? new List<TModel>())
            {
                // Matching is by id; a removed model with no matching view model is skipped, and
                // if ids repeat only the first match is dropped.
                var vm = collection.FirstOrDefault(x => viewModelId(x) == modelId(model));
                if (vm == null) continue;
                // Detach comes before Remove, so the dropped view model stops receiving model
                // messages.
                vm.Detach();
                collection.Remove(vm);
            }
        }

        #endregion

        #region Name list builders

        private void UpdateComponentDesignators()
        {
            // Designators keep FIT data order, and the map gives each one's index in that list:
            // designators R1 then C3 map R1 to 0 and C3 to 1. A repeated designator makes
            // ToDictionary throw.
            ComponentDesignators = _app.GetFitDataCollection().Select(x => x.Designator).ToList();
            ComponentDesignatorMap = ComponentDesignators.Select((name, index) => (name, index)).ToDictionary(x => x.name, x => x.index);
            NamesChanged(nameof(ComponentDesignators));
        }

        private void UpdateFunctionNames()
        {
            (FunctionNames, FunctionMap) = NameList(_app.GetFunctionCollection(), x => x.Id, x => x.Name);
            NamesChanged(nameof(FunctionNames));
        }

        private void UpdateDiagnosticNames()
        {
            (DiagnosticNames, DiagnosticMap) = NameList(_app.GetDiagnosticCollection(), x => x.Id, x => x.Name);
            NamesChanged(nameof(DiagnosticNames));
        }

        private void UpdateSafetyMechanismNames()
        {
            (SafetyMechanismNames, SafetyMechanismMap) = NameList(_app.GetSafetyMechanismCollection(), x => x.Id, x => x.Name);
            NamesChanged(nameof(SafetyMechanismNames));
        }

        private void UpdateSafetyGoalNames()
        {
            (SafetyGoalNames, SafetyGoalMap) = NameList(_app.GetSafetyGoalCollection(), x => x.Id, x => x.Name);
            NamesChanged(nameof(SafetyGoalNames));
        }

        /// <summary>
        /// The names in display order, and a map from id to the index in that list.
        /// </summary>
        private static (IList<string>, Dictionary<int, int>) NameList<T>(IEnumerable<T> models, Func<T, int> id, Func<T, string> name)
        {
            // The models are enumerated once into a list, so the names and the indices follow the
            // same order. Ids 7 then 3 with names A and B give the list A, B and map 7 to 0 and 3
            // to 1. A repeated id makes ToDictionary throw.
            var list = models.ToList();
            return (list.Select(name).ToList(), list.Select((model, index) => (id(model), index)).ToDictionary(x => x.Item1, x => x.index));
        }

        /// <summary>
        /// Tells the view and every item view model that a name list was rebuilt.
        /// </summary>
        private void NamesChanged(string property)
        {
            RaisePropChanged(property);
            // The message carries only the property name, so receivers read the rebuilt list and
            // map back from this view model.
            _app.Messenger.Send(new ViewModelChangeMessage<MainViewModel> { Sender = this, Property = property });
        }

        #endregion
    }
}
