/*
 * Builds the item view model from an ItemModel and the shared lists of MainViewModel, then keeps
 * it in step through three messenger subscriptions: item changes, MainViewModel list changes and
 * settings changes. Each handler sets _isModelUpdate while it applies incoming values, so property
 * setters only notify and do not write back to the model. Detach removes the subscriptions.
 * GetModel produces a fresh ItemModel from the current property values.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using SafeFMEA.Models;
using SafeFMEA.Messages;
using SafeFMEA.Infrastructure;
using SafeFMEA.Logic;

namespace SafeFMEA.ViewModels
{
    public partial class ItemViewModel : ViewModelBase
    {
        private readonly AppLogic _app;
        private readonly ModelUid _modelUid;
        /// <summary>
        /// While true, setters skip SetModelProp. It stays true for the whole of construction and
        /// is set only for the duration of each message handler.
        /// </summary>
        private bool _isModelUpdate;

        private static Dictionary<string, PropertyInfo> _properties;
        protected override Dictionary<string, PropertyInfo> Properties { get; set; } = _properties;

        /// <summary>
        /// With _isModelUpdate left true and _app left null, setters never reach SetModelProp on
        /// this instance.
        /// </summary>
        public ItemViewModel()
        {
            _isModelUpdate = true;
        }

        public ItemViewModel(ItemModel model, MainViewModel mainvm, AppLogic app)
        {
            // Set first, so that none of the initial assignments below is written back to the
            // model.
            _isModelUpdate = true;

            // Set app
            _app = app;

            // Store identity
            _modelUid = new ModelUid(model);

            // Initial synchronization
            Id = model.Id;
            Name = model.Name;
            Type = model.Type;
            Description = model.Description;
            FailureMode = model.FailureMode;
            LocalEffect = model.LocalEffect;
            BlockEffect = model.BlockEffect;
            SystemEffect = model.SystemEffect;
            Severity = model.Severity;
            Occurrence = model.Occurrence;
            Detection = model.Detection;
            CounterMeasures = model.CounterMeasures;
            Observations = model.Observations;
            ModeRatio = model.ModeRatio;
            ItemFit = model.ItemFit;
            SafetyViolation = model.SafetyViolation;
            SafetyControlled = model.SafetyControlled;
            Assumptions = model.Assumptions;
            
            // Design descriptors
            ComponentDesignators = mainvm.ComponentDesignators;
            ComponentDesignatorMap = mainvm.ComponentDesignatorMap;
            // The list and map must be assigned before this line, because the ComponentDesignator
            // setter reads ComponentDesignatorMap.
            ComponentDesignator = model.ComponentDesignator;
            UpdateDesignators(mainvm);
            // IsLinkedItem is set while _isModelUpdate is still true. Its linking branch therefore
            // returns before resetting the designator index that was just resolved.
            if (!string.IsNullOrEmpty(model.ComponentDesignator) && ComponentDesignatorMap.ContainsKey(model.ComponentDesignator))
            {
                IsLinkedItem = true;
            }

            // External element name with index association
            FunctionMap = mainvm.FunctionMap;
            FunctionNames = mainvm.FunctionNames;
            // FunctionMap is assigned first because the FunctionId setter resolves the index
            // through it.
            FunctionId = model.FunctionId;
            // An id that is not in the map, as after its function was removed, falls back to -1,
            // as the diagnostic, mechanism and goal below do.
            FunctionIndex = (FunctionMap.ContainsKey(FunctionId)) ? FunctionMap[FunctionId] : -1;
            DiagnosticMap = mainvm.DiagnosticMap;
            DiagnosticNames = mainvm.DiagnosticNames;
            DiagnosticId = model.DiagnosticId;
            DiagnosticIndex = (DiagnosticMap.ContainsKey(DiagnosticId)) ? DiagnosticMap[DiagnosticId] : -1;
            SafetyMechanismMap = mainvm.SafetyMechanismMap;
            SafetyMechanismNames = mainvm.SafetyMechanismNames;
            SafetyMechanismId = model.SafetyMechanismId;
            SafetyMechanismIndex = (SafetyMechanismMap.ContainsKey(SafetyMechanismId)) ? SafetyMechanismMap[SafetyMechanismId] : -1;
            SafetyGoalMap = mainvm.SafetyGoalMap;
            SafetyGoalNames = mainvm.SafetyGoalNames;
            SafetyGoalId = model.SafetyGoalId;
            SafetyGoalIndex = (SafetyGoalMap.ContainsKey(SafetyGoalId)) ? SafetyGoalMap[SafetyGoalId] : -1;

            // Initial visibilities
            UpdateVisibilities();
                
            // Register change and property handlers
            _app.Messenger.Register<ModelChangeMessage<ItemModel>>(this, Id, ReceiveItemChange);
            _app.Messenger.Register<ViewModelChangeMessage<MainViewModel>>(this, ReceiveViewModelChange);
            _app.Messenger.Register<ModelChangeMessage<SettingsModel>>(this, ReceiveSettingsChange);

            _isModelUpdate = false;
        }

        public override void Detach()
        {
            // The item subscription is keyed by the current Id. It matches the registration made
            // in the constructor only while Id keeps its initial value.
            _app.Messenger.Unregister<ModelChangeMessage<ItemModel>>(this, Id);
            _app.Messenger.Unregister<ViewModelChangeMessage<MainViewModel>>(this);
            _app.Messenger.Unregister<ModelChangeMessage<SettingsModel>>(this);
        }

        // Mark display visilibty as changed
        private void UpdateVisibilities()
        {
            RaisePropChanged("ProcessVisibility");
            RaisePropChanged("ComponentVisibility");
            RaisePropChanged("SafetyVisibility");
            RaisePropChanged("SafetyMechanismsVisibility");
            RaisePropChanged("SafetyGoalVisibility");
            RaisePropChanged("SafetySummaryVisibility");
            RaisePropChanged("DiagnosticVisibility");
            RaisePropChanged("FunctionVisibility");
            RaisePropChanged("DetectionVisibility");
        }

        private void ReceiveSettingsChange(ModelChangeMessage<SettingsModel> e)
        {
            // Risk depends on Settings.Detection, so it is announced together with the visibility
            // flags.
            _isModelUpdate = true;
            UpdateVisibilities();
            RaisePropChanged("Risk");
            _isModelUpdate = false;
        }

        private void ReceiveItemChange(ModelChangeMessage<ItemModel> e)
        {
            // Incoming values pass through the normal setters, so dependent names are still raised
            // but nothing is written back. Property names this class does not know are ignored.
            _isModelUpdate = true;
            if (HasProperty(e.Property))
            {
                SetProperty(e.Property, e.Value);
            }
            _isModelUpdate = false;
        }

        private void ReceiveViewModelChange(ViewModelChangeMessage<MainViewModel> e)
        {
            _isModelUpdate = true;
            switch(e.Property)
            {
                case nameof(MainViewModel.FunctionNames)      : UpdateFunctions(e.Sender); break;
                case nameof(MainViewModel.DiagnosticNames)    : UpdateDiagnostics(e.Sender); break;
                case nameof(MainViewModel.ComponentDesignators): UpdateDesignators(e.Sender); break;
                case nameof(MainViewModel.SafetyMechanismNames): UpdateSafetyMechanisms(e.Sender); break;
                case nameof(MainViewModel.SafetyGoalNames)    : UpdateSafetyGoals(e.Sender); break;
                // For other MainViewModel properties the flag is cleared and the handler returns
                // without any update.
                default                                       : _isModelUpdate = false; return;
            }
            _isModelUpdate = false;
        }

        /// <summary>
        /// Builds a new snapshot from the current values. ComponentDesignator is read through its
        /// getter, so an index out of range yields "*INVALID*".
        /// </summary>
        internal ItemModel GetModel() =>
            new ItemModel
            {
                FunctionId = FunctionId,
                Name = Name,
                Type = Type,
                Description = Description,
                FailureMode = FailureMode,
                LocalEffect = LocalEffect,
                BlockEffect = BlockEffect,
                SystemEffect = SystemEffect,
                Severity = Severity,
                Occurrence = Occurrence,
                Detection = Detection,
                CounterMeasures = CounterMeasures,
                Observations = Observations,
                ModeRatio = ModeRatio,
                ItemFit = ItemFit,
                ComponentDesignator = ComponentDesignator,
                DiagnosticId = DiagnosticId,
                SafetyViolation = SafetyViolation,
                SafetyControlled = SafetyControlled,
                SafetyMechanismId = SafetyMechanismId,
                SafetyGoalId = SafetyGoalId,
                Assumptions = Assumptions,
            };

    }
}
