/*
 * Mirrors one ItemModel as bindable properties, and most setters write an edit back through
 * _app.SetModelProp unless _isModelUpdate is set, in which case they only raise change
 * notifications. Risk, ModeFit, Fit, Safety and the visibility flags are computed on each read, so
 * the setters of their inputs raise their names too. Function, diagnostic, safety mechanism,
 * safety goal and component designator choices are each kept as an index into a name list shared
 * from MainViewModel, paired with an id or key through a map. The Update* methods re-resolve that
 * index whenever MainViewModel replaces a list.
 */
using System.Collections.Generic;
using System.Windows;
using SafeFMEA.Models;
using SafeFMEA.Messages;
using SafeFMEA.Infrastructure;
using SafeFMEA.Logic;

namespace SafeFMEA.ViewModels
{
    public partial class ItemViewModel
    {
        private int _id;
        /// <summary>
        /// Every stored property follows one pattern. An unchanged value returns at once, so no
        /// notification or model write happens. A new value is stored and announced first. It is
        /// then pushed to the model under the property's name only when _isModelUpdate is false, so
        /// values arriving from the model are not echoed back.
        /// </summary>
        public int Id
        {
            get => _id;
            set
            {
                if (_id == value) return;
                _id = value;
                RaisePropChanged();
                if (_isModelUpdate) return;
                _app.SetModelProp(_modelUid, "Id", Id);
            }
        }
        private string _name;
        public string Name
        {
            get => _name;
            set
            {
                if (_name == value) return;
                // Name alone among the plain fields captures the previous value and passes it as
                // the extra argument to SetModelProp.
                string old = _name;
                _name = value;
                RaisePropChanged();
                if (_isModelUpdate) return;
                _app.SetModelProp(_modelUid, "Name", Name, old);
            }
        }
        private string _type;
        public string Type
        {
            get => _type;
            set
            {
                if (_type == value) return;
                _type = value;
                RaisePropChanged();
                if (_isModelUpdate) return;
                _app.SetModelProp(_modelUid, "Type", Type);
            }
        }
        private string _description;
        public string Description
        {
            get => _description;
            set
            {
                if (_description == value) return;
                _description = value;
                RaisePropChanged();
                if (_isModelUpdate) return;
                _app.SetModelProp(_modelUid, "Description", Description);
            }
        }
        private string _failureMode;
        public string FailureMode
        {
            get => _failureMode;
            set
            {
                if (_failureMode == value) return;
                _failureMode = value;
                RaisePropChanged();
                if (_isModelUpdate) return;
                _app.SetModelProp(_modelUid, "FailureMode", FailureMode);
            }
        }
        private string _localEffect;
        public string LocalEffect
        {
            get => _localEffect;
            set
            {
                if (_localEffect == value) return;
                _localEffect = value;
                RaisePropChanged();
                if (_isModelUpdate) return;
                _app.SetModelProp(_modelUid, "LocalEffect", LocalEffect);
            }
        }
        private string _blockEffect;
        public string BlockEffect
        {
            get => _blockEffect;
            set
            {
                if (_blockEffect == value) return;
                _blockEffect = value;
                RaisePropChanged();
                if (_isModelUpdate) return;
                _app.SetModelProp(_modelUid, "BlockEffect", BlockEffect);
            }
        }
        private string _systemEffect;
        public string SystemEffect
        {
            get => _systemEffect;
            set
            {
                if (_systemEffect == value) return;
                _systemEffect = value;
                RaisePropChanged();
                if (_isModelUpdate) return;
                _app.SetModelProp(_modelUid, "SystemEffect", SystemEffect);
            }
        }
        private double _severity;
        public double Severity
        {
            get => _severity;
            set
            {
                if (_severity == value) return;
                _severity = value;
                RaisePropChanged();
                // Risk is not stored, so each of its three factors announces it. With
                // Settings.Detection on, Severity 8, Occurrence 3 and Detection 4 give 8 * 3 * 4 =
                // 96. With it off, the same item gives 8 * 3 = 24.
                RaisePropChanged("Risk");
                if (_isModelUpdate) return;
                _app.SetModelProp(_modelUid, "Severity", Severity);
            }
        }
        private double _occurrence;
        public double Occurrence
        {
            get => _occurrence;
            set
            {
                if (_occurrence == value) return;
                _occurrence = value;
                RaisePropChanged();
                RaisePropChanged("Risk");
                if (_isModelUpdate) return;
                _app.SetModelProp(_modelUid, "Occurrence", Occurrence);
            }
        }
        private double _detection;
        public double Detection
        {
            get => _detection;
            set
            {
                if (_detection == value) return;
                _detection = value;
                RaisePropChanged();
                RaisePropChanged("Risk");
                if (_isModelUpdate) return;
                _app.SetModelProp(_modelUid, "Detection", Detection);
            }
        }
        private string _counterMeasures;
        public string CounterMeasures
        {
            get => _counterMeasures;
            set
            {
                if (_counterMeasures == value) return;
                _counterMeasures = value;
                RaisePropChanged();
                if (_isModelUpdate) return;
                _app.SetModelProp(_modelUid, "CounterMeasures", CounterMeasures);
            }
        }
        private string _observations;
        public string Observations
        {
            get => _observations;
            set
            {
                if (_observations == value) return;
                _observations = value;
                RaisePropChanged();
                if (_isModelUpdate) return;
                _app.SetModelProp(_modelUid, "Observations", Observations);
            }
        }
        private double _modeRatio;
        public double ModeRatio
        {
            get => _modeRatio;
            set
            {
                if (_modeRatio == value) return;
                _modeRatio = value;
                RaisePropChanged();
                // ModeFit and Fit are both derived from ModeRatio and ItemFit, so either input
                // announces both.
                RaisePropChanged("ModeFit");
                RaisePropChanged("Fit");
                if (_isModelUpdate) return;
                _app.SetModelProp(_modelUid, "ModeRatio", ModeRatio);
            }
        }
        private double _itemFit;
        public double ItemFit
        {
            get => _itemFit;
            set
            {
                if (_itemFit == value) return;
                _itemFit = value;
                RaisePropChanged();
                RaisePropChanged("ModeFit");
                RaisePropChanged("Fit");
                if (_isModelUpdate) return;
                _app.SetModelProp(_modelUid, "ItemFit", ItemFit);
            }
        }
        private int _componentDesignatorIndex;
        public int ComponentDesignatorIndex
        {
            get => _componentDesignatorIndex;
            set
            {
                if (_componentDesignatorIndex == value) return;
                // The old designator is read through the getter before the index changes, so an
                // index that was out of range is reported as "*INVALID*".
                string old = ComponentDesignator;
                _componentDesignatorIndex = value;
                // The model stores the designator text, not the index. An index that InRange
                // rejects, such as -1, is written as an empty string.
                string designator = (ComponentDesignatorIndex.InRange(ComponentDesignators)) ? ComponentDesignators[value] : string.Empty;
                RaisePropChanged();
                RaisePropChanged("ComponentDesignator");
                if(_isModelUpdate) return;
                _app.SetModelProp(_modelUid, "ComponentDesignator", designator, old);
            }
        }
        public IList<string> ComponentDesignators { get; private set; }
        /// <summary>
        /// Maps designator text to its position in ComponentDesignators. Both are references taken
        /// from MainViewModel, not per-item copies.
        /// </summary>
        public Dictionary<string, int> ComponentDesignatorMap { get; private set; }
        public string ComponentDesignator
        {
            // Any index rejected by InRange, including -1, reads as "*INVALID*". This keeps the
            // bound text non-null.
            get => (ComponentDesignatorIndex.InRange(ComponentDesignators)) ? ComponentDesignators[ComponentDesignatorIndex] : "*INVALID*";
            set
            {
                // Null or unknown text selects index -1. If the index is already -1, the index
                // setter's equality check returns early and nothing is raised or written.
                if (value == null || ! ComponentDesignatorMap.ContainsKey(value)) 
                {
                    ComponentDesignatorIndex = -1;
                    return;
                }
                ComponentDesignatorIndex = ComponentDesignatorMap[value];
            }
        }
        /// <summary>
        /// Resolves the selection from the stored model rather than from this view model. It looks
        /// the item up by _modelUid; when the lookup fails, or the model is not an ItemModel, the
        /// key is an empty string. The index field is written directly, bypassing the setter, so
        /// nothing is pushed to the model. The four notifications then refresh the bound list,
        /// selection and text together.
        /// </summary>
        private void UpdateDesignators(MainViewModel vm)
        {
            string key = (_app.GetModelById(_modelUid.Key, _modelUid.Id) as ItemModel)?.ComponentDesignator ?? string.Empty;
            ComponentDesignators = vm.ComponentDesignators;
            ComponentDesignatorMap = vm.ComponentDesignatorMap;
            // A designator that is missing from the new map, for example because it was renamed or
            // removed, leaves the selection at -1.
            if (!ComponentDesignatorMap.ContainsKey(key))
            {
                _componentDesignatorIndex = -1;
            }
            else
            {
                //force update
                _componentDesignatorIndex = ComponentDesignatorMap[key];
            }
            RaisePropChanged("ComponentDesignators");
            RaisePropChanged("ComponentDesignatorIndex");
            RaisePropChanged("ComponentDesignator");
            RaisePropChanged("ComponentDesignatorMap");
        }

        private bool _safetyViolation;
        public bool SafetyViolation
        {
            get => _safetyViolation;
            set
            {
                if (_safetyViolation == value) return;
                _safetyViolation = value;
                RaisePropChanged();
                // The safety summary and both combo enable flags read this value, so they are
                // announced with it.
                RaisePropChanged("Safety");
                RaisePropChanged("IsSafetyGoalComboEnabled");
                RaisePropChanged("IsSafetyMechanismComboEnabled");
                if (_isModelUpdate) return;
                _app.SetModelProp(_modelUid, "SafetyViolation", SafetyViolation);
            }
        }
        private bool _safetyControlled;
        public bool SafetyControlled
        {
            get => _safetyControlled;
            set
            {
                if (_safetyControlled == value) return;
                _safetyControlled = value;
                RaisePropChanged();
                RaisePropChanged("Safety");
                RaisePropChanged("IsSafetyGoalComboEnabled");
                RaisePropChanged("IsSafetyMechanismComboEnabled");
                if (_isModelUpdate) return;
                _app.SetModelProp(_modelUid, "SafetyControlled", SafetyControlled);
            }
        }
        private string _assumptions;
        public string Assumptions
        {
            get => _assumptions;
            set
            {
                if (_assumptions == value) return;
                _assumptions = value;
                RaisePropChanged();
                if (_isModelUpdate) return;
                _app.SetModelProp(_modelUid, "Assumptions", Assumptions);
            }
        }

        // Property visibilities
        public Visibility ProcessVisibility => _app.Settings.Process ? Visibility.Visible : Visibility.Collapsed;
        /// <summary>
        /// Each flag is recomputed from _app.Settings on every read. Because no setter raises them,
        /// UpdateVisibilities has to announce them after a settings change. Component, safety,
        /// diagnostic and function fields also require Settings.Product; process and detection
        /// fields do not.
        /// </summary>
        public Visibility ComponentVisibility => (_app.Settings.Product && _app.Settings.Component) ? Visibility.Visible : Visibility.Collapsed;
        /// <summary>
        /// The safety, mechanism, goal and summary fields share one condition: Product, Safety and
        /// Iso26262Mode must all be set.
        /// </summary>
        public Visibility SafetyVisibility => (_app.Settings.Product && _app.Settings.Safety && _app.Settings.Iso26262Mode) ? Visibility.Visible : Visibility.Collapsed;
        public Visibility SafetyMechanismsVisibility => (_app.Settings.Product && _app.Settings.Safety && _app.Settings.Iso26262Mode) ? Visibility.Visible : Visibility.Collapsed;
        public Visibility SafetyGoalVisibility => (_app.Settings.Product && _app.Settings.Safety && _app.Settings.Iso26262Mode) ? Visibility.Visible : Visibility.Collapsed;
        public Visibility SafetySummaryVisibility => (_app.Settings.Product && _app.Settings.Safety && _app.Settings.Iso26262Mode) ? Visibility.Visible : Visibility.Collapsed;
        public Visibility DiagnosticVisibility => (_app.Settings.Product && _app.Settings.Diagnostic) ? Visibility.Visible : Visibility.Collapsed;
        public Visibility FunctionVisibility => (_app.Settings.Product && _app.Settings.Function) ? Visibility.Visible : Visibility.Collapsed;
        public Visibility DetectionVisibility => _app.Settings.Detection ? Visibility.Visible : Visibility.Collapsed;
        /// <summary>
        /// These two flags are always opposite, so exactly one of the linked and unlinked component
        /// views is shown.
        /// </summary>
        public Visibility LinkedComponentView => (IsLinkedItem) ? Visibility.Visible : Visibility.Collapsed;
        public Visibility NonLinkedComponentView => (IsLinkedItem) ? Visibility.Collapsed : Visibility.Visible;

        private bool IsVisible(Visibility x) => x == Visibility.Visible;

        // Properties
        public double Risk => GetRiskPriorityNumber();

        // Property processors
        double GetRiskPriorityNumber() => _app.Settings.Detection
            ? Severity * Occurrence * Detection
            : Severity * Occurrence;

        // Properties
        private int _functionId;
        /// <summary>
        /// The id is what the model stores, and the index is the position in FunctionNames. Setting
        /// the id through this private setter asks FunctionIndex to re-resolve the index from the
        /// map, using -1 as the request.
        /// </summary>
        public int FunctionId
        {
            get => _functionId;
            private set
            {
                if (_functionId == value) return;
                _functionId = value;
                // If the index is already -1, this assignment returns early and no lookup happens.
                // The constructor therefore sets FunctionIndex again itself after setting
                // FunctionId.
                FunctionIndex = -1;
            }
        }

        private int _functionIndex;
        /// <summary>
        /// Passing -1 keeps the id and resolves the index from it through FunctionMap. Any other
        /// value takes the index and derives the id by reverse lookup. With FunctionMap {10 -&gt;
        /// 0, 42 -&gt; 1}, choosing index 1 sets the id to 42, and the model receives FunctionId 42
        /// along with the previous id.
        /// </summary>
        public int FunctionIndex
        {
            get => _functionIndex;
            set
            {
                if (_functionIndex == value) return;
                int old = _functionId;
                if (value == -1)
                {
                    _functionIndex = (FunctionMap.ContainsKey(_functionId)) ? FunctionMap[_functionId] : -1;
                }
                else
                {
                    _functionIndex = value;
                    // A search for the map entry whose value equals the new index. If no entry
                    // matches, the fallback pair makes the id -1.
                    _functionId = FunctionMap.FirstOrValue(x => x.Value == _functionIndex, new KeyValuePair<int, int>(-1, -1)).Key;
                }
                RaisePropChanged();
                RaisePropChanged("FunctionId");
                RaisePropChanged("FunctionName");
                if (_isModelUpdate) return;
                // The model receives the id, not the index. Even in the -1 branch, where the id
                // does not change, the write still happens outside model updates.
                _app.SetModelProp(_modelUid, "FunctionId", FunctionId, old);
            }
        }
        public IList<string> FunctionNames { get; private set; }
        /// <summary>
        /// Keyed by function id; each value is that function's position in FunctionNames.
        /// </summary>
        public Dictionary<int, int> FunctionMap { get; private set; }
        public string FunctionName => (FunctionIndex.InRange(FunctionNames)) ? FunctionNames[FunctionIndex] : "*INVALID*";
        /// <summary>
        /// Swaps in the new list and map from MainViewModel and re-resolves the index for the
        /// unchanged id through the field, so the model is not written. An id no longer in the map
        /// leaves the index at -1, and FunctionName then reads "*INVALID*".
        /// </summary>
        private void UpdateFunctions(MainViewModel vm)
        {
            FunctionNames = vm.FunctionNames;
            FunctionMap = vm.FunctionMap;
            _functionIndex = (FunctionMap.ContainsKey(_functionId)) ? FunctionMap[_functionId] : -1;
            RaisePropChanged("FunctionNames");
            RaisePropChanged("FunctionIndex");
            RaisePropChanged("FunctionName");
            RaisePropChanged("FunctionMap");
        }

        private int _diagnosticId;
        /// <summary>
        /// Uses the same id/index pairing as FunctionId and FunctionIndex, over DiagnosticMap and
        /// DiagnosticNames.
        /// </summary>
        public int DiagnosticId
        {
            get => _diagnosticId;
            private set
            {
                if (_diagnosticId == value) return;
                _diagnosticId = value;
                DiagnosticIndex = -1;
            }
        }

        private int _diagnosticIndex;
        public int DiagnosticIndex
        {
            get => _diagnosticIndex;
            set
            {
                if (_diagnosticIndex == value) return;
                int old = _diagnosticId;
                if (value == -1)
                {
                    _diagnosticIndex = (DiagnosticMap.ContainsKey(_diagnosticId)) ? DiagnosticMap[_diagnosticId] : -1;
                }
                else
                {
                    _diagnosticIndex = value;
                    _diagnosticId = DiagnosticMap.FirstOrValue(x => x.Value == _diagnosticIndex, new KeyValuePair<int, int>(-1, -1)).Key;
                }
                RaisePropChanged();
                RaisePropChanged("DiagnosticId");
                RaisePropChanged("DiagnosticName");
                if (_isModelUpdate) return;
                _app.SetModelProp(_modelUid, "DiagnosticId", DiagnosticId, old);
            }
        }
        public IList<string> DiagnosticNames { get; private set; }
        public Dictionary<int, int> DiagnosticMap { get; private set; }
        public string DiagnosticName => (DiagnosticIndex.InRange(DiagnosticNames)) ? DiagnosticNames[DiagnosticIndex] : "*INVALID*";
        private void UpdateDiagnostics(MainViewModel vm)
        {
            DiagnosticNames = vm.DiagnosticNames;
            DiagnosticMap = vm.DiagnosticMap;
            _diagnosticIndex = (DiagnosticMap.ContainsKey(_diagnosticId)) ? DiagnosticMap[_diagnosticId] : -1;
            RaisePropChanged("DiagnosticNames");
            RaisePropChanged("DiagnosticIndex");
            RaisePropChanged("DiagnosticName");
            RaisePropChanged("DiagnosticMap");
        }

        private int _safetyMechanismId;
        public int SafetyMechanismId
        {
            get => _safetyMechanismId;
            private set
            {
                if (_safetyMechanismId == value) return;
                _safetyMechanismId = value;
                SafetyMechanismIndex = -1;
            }
        }

        private int _safetyMechanismIndex;
        /// <summary>
        /// Follows the FunctionIndex scheme. It also raises Safety, because the summary depends on
        /// whether a mechanism id is set.
        /// </summary>
        public int SafetyMechanismIndex
        {
            get => _safetyMechanismIndex;
            set
            {
                if (_safetyMechanismIndex == value) return;
                int old = _safetyMechanismId;
                if (value == -1)
                {
                    _safetyMechanismIndex = (SafetyMechanismMap.ContainsKey(_safetyMechanismId)) ? SafetyMechanismMap[_safetyMechanismId] : -1;
                }
                else
                {
                    _safetyMechanismIndex = value;
                    _safetyMechanismId = SafetyMechanismMap.FirstOrValue(x => x.Value == _safetyMechanismIndex, new KeyValuePair<int, int>(-1, -1)).Key;
                }
                RaisePropChanged();
                RaisePropChanged("SafetyMechanismId");
                RaisePropChanged("SafetyMechanismName");
                RaisePropChanged("Safety");
                if (_isModelUpdate) return;
                _app.SetModelProp(_modelUid, "SafetyMechanismId", SafetyMechanismId, old);
            }
        }
        public IList<string> SafetyMechanismNames { get; private set; }
        public Dictionary<int, int> SafetyMechanismMap { get; private set; }
        public string SafetyMechanismName => (SafetyMechanismIndex.InRange(SafetyMechanismNames)) ? SafetyMechanismNames[SafetyMechanismIndex] : "*INVALID*";
        private void UpdateSafetyMechanisms(MainViewModel vm)
        {
            SafetyMechanismNames = vm.SafetyMechanismNames;
            SafetyMechanismMap = vm.SafetyMechanismMap;
            _safetyMechanismIndex = (SafetyMechanismMap.ContainsKey(_safetyMechanismId)) ? SafetyMechanismMap[_safetyMechanismId] : -1;
            RaisePropChanged("SafetyMechanismNames");
            RaisePropChanged("SafetyMechanismIndex");
            RaisePropChanged("SafetyMechanismName");
            RaisePropChanged("SafetyMechanismMap");
            RaisePropChanged("Safety");
        }
        public bool IsSafetyMechanismComboEnabled => SafetyControlled;
        /// <summary>
        /// Any id other than -1 counts as a mechanism, including an id that is missing from the
        /// current map.
        /// </summary>
        public bool HasSafetyMechanism => SafetyMechanismId != -1;

        private int _safetyGoalId;
        public int SafetyGoalId
        {
            get => _safetyGoalId;
            private set
            {
                if (_safetyGoalId == value) return;
                _safetyGoalId = value;
                SafetyGoalIndex = -1;
            }
        }

        private int _safetyGoalIndex;
        /// <summary>
        /// Follows the FunctionIndex scheme and raises Safety, like the mechanism selection.
        /// </summary>
        public int SafetyGoalIndex
        {
            get => _safetyGoalIndex;
            set
            {
                if (_safetyGoalIndex == value) return;
                int old = _safetyGoalId;
                if (value == -1)
                {
                    _safetyGoalIndex = (SafetyGoalMap.ContainsKey(_safetyGoalId)) ? SafetyGoalMap[_safetyGoalId] : -1;
                }
                else
                {
                    _safetyGoalIndex = value;
                    _safetyGoalId = SafetyGoalMap.FirstOrValue(x => x.Value == _safetyGoalIndex, new KeyValuePair<int, int>(-1, -1)).Key;
                }
                RaisePropChanged();
                RaisePropChanged("SafetyGoalId");
                RaisePropChanged("SafetyGoalName");
                RaisePropChanged("Safety");
                if (_isModelUpdate) return;
                _app.SetModelProp(_modelUid, "SafetyGoalId", SafetyGoalId, old);
            }
        }
        public IList<string> SafetyGoalNames { get; private set; }
        public Dictionary<int, int> SafetyGoalMap { get; private set; }
        public string SafetyGoalName => (SafetyGoalIndex.InRange(SafetyGoalNames)) ? SafetyGoalNames[SafetyGoalIndex] : "*INVALID*";
        private void UpdateSafetyGoals(MainViewModel vm)
        {
            SafetyGoalNames = vm.SafetyGoalNames;
            SafetyGoalMap = vm.SafetyGoalMap;
            _safetyGoalIndex = (SafetyGoalMap.ContainsKey(_safetyGoalId)) ? SafetyGoalMap[_safetyGoalId] : -1;
            RaisePropChanged("SafetyGoalNames");
            RaisePropChanged("SafetyGoalIndex");
            RaisePropChanged("SafetyGoalName");
            RaisePropChanged("SafetyGoalMap");
            RaisePropChanged("Safety");
        }
        /// <summary>
        /// The goal combo follows SafetyViolation, and the mechanism combo follows
        /// SafetyControlled. Their setters raise these names.
        /// </summary>
        public bool IsSafetyGoalComboEnabled => SafetyViolation;
        public bool HasSafetyGoal => SafetyGoalId != -1;

        // Properties
        public double ModeFit => ModeRatio * ItemFit;
        /// <summary>
        /// With ItemFit 120 and ModeRatio 0.25, ModeFit is 30 and the text reads "30 (120 * 0.25)".
        /// The formatting uses the current culture.
        /// </summary>
        public string Fit => $"{ModeFit:G4} ({ItemFit:G4} * {ModeRatio:G2})";

        private bool _isLinkedItem;
        /// <summary>
        /// Clearing the link writes an empty designator to the model, with the current designator
        /// as the old value, and this happens even during a model update. Setting the link resets
        /// the selection to -1 without writing to the model. That reset is skipped during a model
        /// update, so the constructor can link an item and keep its resolved designator.
        /// </summary>
        public bool IsLinkedItem
        {
            get => _isLinkedItem;
            set
            {
                if (_isLinkedItem == value) return;
                _isLinkedItem = value;
                RaisePropChanged();
                RaisePropChanged("LinkedComponentView");
                RaisePropChanged("NonLinkedComponentView");
                if (!value) {
                    _app.SetModelProp(_modelUid, "ComponentDesignator", string.Empty, ComponentDesignator);
                } else {
                    if (_isModelUpdate) return;
                    _componentDesignatorIndex = -1;
                    RaisePropChanged("ComponentDesignatorIndex");
                }
            }
        }

        // Summaries
        public string Safety => GetSafetySummary();

        /// <summary>
        /// Checked in order: no violation gives "Non-critical". Otherwise the result depends on
        /// SafetyControlled and whether a mechanism id is set. For example, a violation that is not
        /// controlled but has a mechanism yields "Uncontrolled (SM)".
        /// </summary>
        public string GetSafetySummary() {
            if (! SafetyViolation) {
                return "Non-critical";
            }
            else if (SafetyControlled && HasSafetyMechanism) {
                return "Controlled (SM)";
            }
            else if (SafetyControlled && ! HasSafetyMechanism) {
                return "Controlled";
            }
            else if (! SafetyControlled && HasSafetyMechanism) {
                return "Uncontrolled (SM)";
            }
            // (! SafetyControlled)
            else {
                return "Violation";
            }
        }
    }
}
