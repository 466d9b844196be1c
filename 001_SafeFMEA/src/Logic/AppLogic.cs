/*
 * Keeps the project's data in memory: dictionaries of items, functions, diagnostics, safety
 * mechanisms and safety goals keyed by id, each with its own next-id counter, plus fit data keyed
 * by component designator. Edits come in through SetModelProp or the add, remove and paste
 * methods. Each one changes a cache, runs the follow-up recalculation for that kind of model
 * (function lambdas, per-item latent and single-point fits, then project-wide safety metrics) and
 * announces every change on the shared MVVM Light messenger. ComponentLogic holds a
 * component-to-items map built from the item cache, and UpdateSafetyMetrics reads that map, so the
 * map is refreshed before metrics are recomputed. A constructor or one of the init methods sets up
 * every cache and counter before any other call.
 */
using GalaSoft.MvvmLight.Messaging;
using SafeFMEA.Infrastructure;
using SafeFMEA.Messages;
using SafeFMEA.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SafeFMEA.Logic
{
    public class AppLogic
    {
        /// <summary>
        /// Marks an item field that points at no function, safety mechanism or safety goal.
        /// Generated ids start at 0, so a lookup with -1 misses and the dependent calculations
        /// treat it as no reference, for example a diagnostic coverage of 0.
        /// </summary>
        public const int NoRefId = -1;

        /// <summary>
        /// Messenger.Default is process-wide, so every AppLogic instance and every view model using
        /// the default messenger share this one channel.
        /// </summary>
        private readonly IMessenger _messenger = GalaSoft.MvvmLight.Messaging.Messenger.Default;

        /// <summary>
        /// Keyed by id; for models created here the key always equals the model's Id, because
        /// callers set Id from the counter that AddNewObject then uses as the key.
        /// </summary>
        private Dictionary<int, ItemModel> ItemModelCache = new Dictionary<int, ItemModel>();
        /// <summary>
        /// Next id handed out for an item. It only grows, so ids freed by removal are not reused.
        /// </summary>
        private int _itemNextId;
        /// <summary>
        /// Holds a reference to the copied item, not a snapshot. It stays null until CopyItem runs,
        /// and PasteItem does nothing while it is null.
        /// </summary>
        private ItemModel CopiedItemModelCache;

        private Dictionary<int, FunctionModel> FunctionModelCache = new Dictionary<int, FunctionModel>();
        private int _functionNextId;

        private Dictionary<int, DiagnosticModel> DiagnosticModelCache = new Dictionary<int, DiagnosticModel>();
        private int _diagnosticNextId;

        private Dictionary<int, SafetyMechanismModel> SafetyMechanismModelCache = new Dictionary<int, SafetyMechanismModel>();
        private int _safetyMechanismNextId;

        private Dictionary<int, SafetyGoalModel> SafetyGoalModelCache = new Dictionary<int, SafetyGoalModel>();
        private int _safetyGoalNextId;

        /// <summary>
        /// Keyed by component designator. ItemLogic reads it to set an item's fit, and
        /// UpdateFitData replaces it as a whole.
        /// </summary>
        private Dictionary<string, FitDataModel> FitDataModelCache = new Dictionary<string, FitDataModel>();

        public IMessenger Messenger { get { return _messenger; } }
        public SettingsModel Settings { get; set; }
        public ComponentLogic ComponentLogic { get; private set; }

        /// <summary>
        /// Replaced by a new object on every UpdateSafetyMetrics call, so a caller holding the old
        /// reference does not see later values.
        /// </summary>
        public SafetyMetricsModel SafetyMetrics { get; private set; }

        /// <summary>
        /// A new instance starts in the release default state.
        /// </summary>
        public AppLogic()
        {
            ReleaseInit();
        }

        /// <summary>
        /// The item, function and diagnostic dictionaries and Settings.FitData must be non-null,
        /// because the Dictionary copy constructor throws ArgumentNullException on null. Mechanisms
        /// and goals may be null and then start empty. The dictionaries are new, but the model
        /// objects inside are the ones in the file model.
        /// </summary>
        public AppLogic(ProjectFileModel model)
        {
            ItemModelCache = new Dictionary<int, ItemModel>(model.ItemModels);
            FunctionModelCache = new Dictionary<int, FunctionModel>(model.FunctionModels);
            DiagnosticModelCache = new Dictionary<int, DiagnosticModel>(model.DiagnosticModels);
            SafetyMechanismModelCache = (model.SafetyMechanismModels == null) ? new Dictionary<int, SafetyMechanismModel>() : new Dictionary<int, SafetyMechanismModel>(model.SafetyMechanismModels);
            SafetyGoalModelCache = (model.SafetyGoalModels == null) ? new Dictionary<int, SafetyGoalModel>() : new Dictionary<int, SafetyGoalModel>(model.SafetyGoalModels);
            // Settings is taken by reference below, so its FitData still points at the file
            // model's dictionary, not at this copy.
            FitDataModelCache = new Dictionary<string, FitDataModel>(model.Settings.FitData);

            Settings = model.Settings;

            // The counter resumes after the highest loaded id: loaded ids {0, 3, 7} give 8, and
            // the gaps at 1, 2 and 4 to 6 stay unused.
            _itemNextId = (ItemModelCache.Count == 0) ? 0 : ItemModelCache.Values.Max(x => x.Id) + 1;
            _functionNextId = (FunctionModelCache.Count == 0) ? 0 : FunctionModelCache.Values.Max(x => x.Id) + 1;
            _diagnosticNextId = (DiagnosticModelCache.Count == 0) ? 0 : DiagnosticModelCache.Values.Max(x => x.Id) + 1;
            _safetyMechanismNextId = (SafetyMechanismModelCache.Count == 0) ? 0 : SafetyMechanismModelCache.Values.Max(x => x.Id) + 1;
            _safetyGoalNextId = (SafetyGoalModelCache.Count == 0) ? 0 : SafetyGoalModelCache.Values.Max(x => x.Id) + 1;

            // ComponentLogic must be filled from the loaded items before UpdateSafetyMetrics,
            // because the metrics loop walks its component map and looks up each listed item id in
            // ItemModelCache.
            ComponentLogic = new ComponentLogic();
            ComponentLogic.UpdateComponentItemsData(ItemModelCache);
            UpdateSafetyMetrics();

        }

        /// <summary>
        /// Resets every cache to one default function, diagnostic and safety mechanism with id 0,
        /// and no items or goals. Settings are turned on, and metrics are recomputed for the now
        /// empty item set.
        /// </summary>
        public void ReleaseInit()
        {

            FunctionModelCache = new Dictionary<int, FunctionModel>
            {
                {0, new FunctionModel{Id = 0, Name = "FUN0"}}
            };

            DiagnosticModelCache = new Dictionary<int, DiagnosticModel>
            {
                {0, new DiagnosticModel{Id = 0, Name = "DIAG0"}}
            };

            SafetyMechanismModelCache = new Dictionary<int, SafetyMechanismModel>
            {
                {0, new SafetyMechanismModel{Id = 0, Name = "SM0"}}
            };

            SafetyGoalModelCache = new Dictionary<int, SafetyGoalModel>
            {
            };

            ItemModelCache = new Dictionary<int, ItemModel>();

            // Each default cache holds one entry with id 0, so Last() returns it and the next id
            // becomes 1. Only the goal counter needs Any(), because Last() throws on an empty
            // sequence.
            _functionNextId = FunctionModelCache.Last().Value.Id + 1;
            _diagnosticNextId = DiagnosticModelCache.Last().Value.Id + 1;
            _safetyMechanismNextId = SafetyMechanismModelCache.Last().Value.Id + 1;
            _safetyGoalNextId = SafetyGoalModelCache.Any() ? SafetyGoalModelCache.Last().Value.Id + 1 : 0;
            _itemNextId = 0;

            Settings = new SettingsModel
            {
                Product = true,
                Component = true,
                Diagnostic = true,
                Function = true,
                Safety = true,
                FitData = new Dictionary<string, FitDataModel>()
            };

            ComponentLogic = new ComponentLogic();
            ComponentLogic.UpdateComponentItemsData(ItemModelCache);
            UpdateSafetyMetrics();

        }

        /// <summary>
        /// Loads fixed sample data: two functions, diagnostics and mechanisms, three items and no
        /// goals. The next ids become 2, 2, 2, 0 and 3.
        /// </summary>
        public void DebugInit()
        {
            FunctionModelCache = new Dictionary<int, FunctionModel>
            {
                {0, new FunctionModel{Id = 0, Name = "FUN0"}},
                {1, new FunctionModel{Id = 1, Name = "FUN1", HasDiagnostic = true}}
            };
            _functionNextId = FunctionModelCache.Last().Value.Id + 1;

            DiagnosticModelCache = new Dictionary<int, DiagnosticModel>
            {
                {0, new DiagnosticModel{Id = 0, Name = "DIAG0", Mechanism = "SW Reg. Polling", DetectionTime = 0.0001, NotificationTime = 0.001}},
                {1, new DiagnosticModel{Id = 1, Name = "DIAG1", Mechanism = "Hardware", DetectionTime = 1E-6, NotificationTime = 1E-5}},
            };
            _diagnosticNextId = DiagnosticModelCache.Last().Value.Id + 1;

            SafetyMechanismModelCache = new Dictionary<int, SafetyMechanismModel>
            {
                {0, new SafetyMechanismModel{Id = 0, Name = "SM0", Mechanism = "SW Reg. Polling", DiagnosticCoverage = 0.9}},
                {1, new SafetyMechanismModel{Id = 1, Name = "SM1", Mechanism = "Hardware", DiagnosticCoverage = 0.99}},
            };
            _safetyMechanismNextId = SafetyMechanismModelCache.Last().Value.Id + 1;

            SafetyGoalModelCache = new Dictionary<int, SafetyGoalModel>
            {
            };
            _safetyGoalNextId = SafetyGoalModelCache.Any() ? SafetyGoalModelCache.Last().Value.Id + 1 : 0;

            ItemModelCache = new Dictionary<int, ItemModel>
            {
                { 0, new ItemModel { Id = 0, Name = "ITEM0"}},
                { 1, new ItemModel { Id = 1, Name = "ITEM1"}},
                { 2, new ItemModel { Id = 2, Name = "ITEM2"}}
            };
            // Last() follows the initializer's insertion order here, so it yields ITEM2 and the
            // next item id is 3.
            _itemNextId = ItemModelCache.Last().Value.Id + 1;

            Settings = new SettingsModel
            {
                Product = true,
                Component = true,
                Diagnostic = true,
                Function = true,
                Safety = true,
                FitData = new Dictionary<string, FitDataModel>()
            };

            ComponentLogic = new ComponentLogic();
            ComponentLogic.UpdateComponentItemsData(ItemModelCache);
            UpdateSafetyMetrics();

        }

        #region Setter

        /// <summary>
        /// modelName is matched against type names made with nameof. It returns null both for an
        /// unknown type name and for an id missing from that type's cache.
        /// </summary>
        public ModelBase GetModelById(string modelName, int id)
        {
            switch (modelName)
            {
                case nameof(ItemModel):
                    if (ItemModelCache.TryGetValue(id, out var itemModel))
                    {
                        return itemModel;
                    }

                    break;

                case nameof(FunctionModel):
                    if (FunctionModelCache.TryGetValue(id, out var functionModel))
                    {
                        return functionModel;
                    }

                    break;

                case nameof(DiagnosticModel):
                    if (DiagnosticModelCache.TryGetValue(id, out var diagnosticModel))
                    {
                        return diagnosticModel;
                    }

                    break;

                case nameof(SafetyMechanismModel):
                    if (SafetyMechanismModelCache.TryGetValue(id, out var safetyMechanismModel))
                    {
                        return safetyMechanismModel;
                    }

                    break;

                case nameof(SafetyGoalModel):
                    if (SafetyGoalModelCache.TryGetValue(id, out var safetyGoalModel))
                    {
                        return safetyGoalModel;
                    }

                    break;
            }

            return null;
        }

        /// <summary>
        /// uid.Key picks the cache by type name, and an unsupported key throws
        /// NotImplementedException. The uid must name a model that exists, because the result of
        /// GetModelById is used without a null check. Each branch sets the property, runs any
        /// follow-up recalculation, then sends the change with the model id as token and again
        /// without a token. That way the change reaches listeners registered for that model and
        /// listeners registered with no token.
        /// </summary>
        public void SetModelProp(ModelUid uid, string property, object value, object oldValue = null)
        {
            switch (uid.Key)
            {
                // Functions have no follow-up logic, so a change here does not recompute lambdas
                // or metrics.
                case nameof(FunctionModel):
                    {
                        var model = GetModelById(uid.Key, uid.Id);

                        model.SetProperty(property, value);

                        var message = new ModelChangeMessage<FunctionModel>
                        {
                            Sender = model as FunctionModel,
                            Id = uid.Id,
                            Property = property,
                            Value = value
                        };

                        _messenger.Send(message, uid.Id);
                        _messenger.Send(message);
                    }
                    break;

                case nameof(ItemModel):
                    {
                        var model = GetModelById(uid.Key, uid.Id) as ItemModel;

                        // The old value must be read before SetProperty overwrites it. ItemLogic
                        // needs it to recompute the lambda of the function the item left and to
                        // move the item in the component map on a rename. Callers that already
                        // know the old value pass it in.
                        oldValue = oldValue ?? model.GetProperty(property);

                        model.SetProperty(property, value);
                        // Runs before the main message, so the derived LatentFit, SinglePointFit
                        // and Lambda messages reach listeners ahead of the change that caused
                        // them.
                        ItemLogic(model, property, value, oldValue);

                        var message = new ModelChangeMessage<ItemModel>
                        {
                            Sender = model,
                            Id = uid.Id,
                            Property = property,
                            Value = value
                        };

                        _messenger.Send(message, uid.Id);
                        _messenger.Send(message);
                    }
                    break;

                case nameof(DiagnosticModel):
                    {
                        var model = GetModelById(uid.Key, uid.Id);

                        model.SetProperty(property, value);

                        var message = new ModelChangeMessage<DiagnosticModel>
                        {
                            Sender = model as DiagnosticModel,
                            Id = uid.Id,
                            Property = property,
                            Value = value
                        };

                        _messenger.Send(message, uid.Id);
                        _messenger.Send(message);
                    }
                    break;

                case nameof(SafetyMechanismModel):
                    {
                        var model = GetModelById(uid.Key, uid.Id) as SafetyMechanismModel;

                        model.SetProperty(property, value);
                        // Only a DiagnosticCoverage change triggers work there: every item using
                        // this mechanism gets its single-point fit recomputed, then the metrics.
                        SafetyMechanismLogic(model, property, value);

                        var message = new ModelChangeMessage<SafetyMechanismModel>
                        {
                            Sender = model,
                            Id = uid.Id,
                            Property = property,
                            Value = value
                        };

                        _messenger.Send(message, uid.Id);
                        _messenger.Send(message);
                    }
                    break;

                case nameof(SafetyGoalModel):
                    {
                        var model = GetModelById(uid.Key, uid.Id) as SafetyGoalModel;

                        model.SetProperty(property, value);

                        var message = new ModelChangeMessage<SafetyGoalModel>
                        {
                            Sender = model,
                            Id = uid.Id,
                            Property = property,
                            Value = value
                        };

                        _messenger.Send(message, uid.Id);
                        _messenger.Send(message);
                    }
                    break;

                default:
                    throw new NotImplementedException();
            }

        }

        #endregion // Setter


        #region Item

        /// <summary>
        /// The new item has no function set by this code, and no lambda or metrics update runs
        /// here, unlike the overload that takes a model.
        /// </summary>
        public int AddNewItem()
        {
            var itemModel = new ItemModel { Id = _itemNextId };
            int newId = AddNewObject(itemModel, ItemModelCache, ref _itemNextId);

            // tell ComponentLogic that an ItemModel has been added
            ComponentLogic.UpdateComponentDataOnItemsAdded(ItemModelCache, new ItemModel[] { itemModel });

            return newId;
        }

        public int AddNewItem(ItemModel itemModel)
        {
            // The incoming model's Id is overwritten with the counter value so it matches the
            // dictionary key that AddNewObject uses.
            itemModel.Id = _itemNextId;
            int newId = AddNewObject(itemModel, ItemModelCache, ref _itemNextId);

            // tell ComponentLogic that an ItemModel has been added
            ComponentLogic.UpdateComponentDataOnItemsAdded(ItemModelCache, new ItemModel[] { itemModel });
            UpdateFunctionLambda(itemModel.FunctionId);
            UpdateSafetyMetrics();

            return newId;
        }

        /// <summary>
        /// Ids not in the cache are skipped. Each removed item's former function gets its lambda
        /// recomputed; two removed items sharing a function cause two recomputations, with the same
        /// result.
        /// </summary>
        public List<ItemModel> RemoveItems(List<int> ids)
        {
            var removedModels = RemoveObjects(ids, ItemModelCache);

            // tell ComponentLogic that an ItemModel has been removed
            ComponentLogic.UpdateComponentDataOnItemsRemoved(ItemModelCache, removedModels);

            foreach (var item in removedModels)
            {
                this.UpdateFunctionLambda(item.FunctionId);
            }
            UpdateSafetyMetrics();

            return removedModels;
        }

        public IEnumerable<ItemModel> GetItemCollection()
        {
            // The query is lazy over the live dictionary. Adding or removing items while a caller
            // enumerates it throws InvalidOperationException; changing properties of the items
            // does not.
            return ItemModelCache.Select(x => x.Value);
        }

        internal void CopyItem(ItemModel itemModel)
        {
            CopiedItemModelCache = itemModel;
        }

        internal void PasteItem()
        {

            if (CopiedItemModelCache != null)
            {
                // The copy constructor runs at paste time, so the pasted item reflects the copied
                // item's state now, not its state when CopyItem was called. The paste then gets a
                // fresh id.
                var itemModel = new ItemModel(CopiedItemModelCache) { Id = _itemNextId };

                AddNewObject(itemModel, ItemModelCache, ref _itemNextId);

                // tell ComponentLogic that an ItemModel has been added
                ComponentLogic.UpdateComponentDataOnItemsAdded(ItemModelCache, new ItemModel[] { itemModel });
                UpdateFunctionLambda(itemModel.FunctionId);
                UpdateSafetyMetrics();
            }

        }

        #endregion // Item


        #region Function

        public int AddNewFunction()
        {
            // The name follows the id, so with a next id of 2 the new function is FUN2.
            var funcModel = new FunctionModel { Id = _functionNextId, Name = "FUN" + _functionNextId};
            return AddNewObject(funcModel, FunctionModelCache, ref _functionNextId);
        }

        public List<FunctionModel> RemoveFunctions(List<int> ids)
        {
            return RemoveObjects(ids, FunctionModelCache);
        }

        public IEnumerable<FunctionModel> GetFunctionCollection()
        {
            return FunctionModelCache.Select(x => x.Value);
        }

        /// <summary>
        /// Sums ModeRatio times ItemFit over the items assigned to this function, scaled by 1e-9.
        /// Items with ratio 0.5 and fit 100 plus ratio 1 and fit 20 give 70e-9, that is 7e-8. A
        /// function with no items gets 0.
        /// </summary>
        public double ComputeFunctionLambda(int functionId)
        {
            return ItemModelCache.Values.Where(x => x.FunctionId == functionId)
                .Sum(x => x.ModeRatio * x.ItemFit * 1e-9);
        }

        #endregion // Function


        #region Diagnostic

        public int AddNewDiagnostic()
        {
            var diagnosticModel = new DiagnosticModel { Id = _diagnosticNextId, Name = "DIAG" + _diagnosticNextId };
            return AddNewObject(diagnosticModel, DiagnosticModelCache, ref _diagnosticNextId);
        }

        public List<DiagnosticModel> RemoveDiagnostics(List<int> ids)
        {
            return RemoveObjects(ids, DiagnosticModelCache);
        }

        public IEnumerable<DiagnosticModel> GetDiagnosticCollection()
        {
            return DiagnosticModelCache.Select(x => x.Value);
        }

        #endregion // Diagnostic


        #region Safety Mechanism

        public int AddNewSafetyMechanism()
        {
            var model = new SafetyMechanismModel { Id = _safetyMechanismNextId, Name = "SM" + _safetyMechanismNextId};
            return AddNewObject(model, SafetyMechanismModelCache, ref _safetyMechanismNextId);
        }

        public List<SafetyMechanismModel> RemoveSafetyMechanisms(List<int> ids)
        {
            // Items that referenced a removed mechanism are cleared afterwards, so no item is left
            // pointing at a missing id.
            var removedModels = RemoveObjects(ids, SafetyMechanismModelCache);

            // Matching uses the requested ids, not only the ones actually found, so an item
            // pointing at a requested id that was not in the cache is cleared too.
            HashSet<int> removedIds = new HashSet<int>(ids);
            foreach (var item in this.GetItemCollection())
            {
                if (removedIds.Contains(item.SafetyMechanismId))
                {
                    ModelUid uid = new ModelUid(item);
                    // Going through SetModelProp runs ItemLogic for SafetyMechanismId, which
                    // recomputes the item's single-point fit (now with coverage 0) and the metrics
                    // once per affected item. The old value is passed so the item is not read
                    // again.
                    SetModelProp(uid, "SafetyMechanismId", NoRefId, item.SafetyMechanismId);
                }
            }

            return removedModels;
        }

        public IEnumerable<SafetyMechanismModel> GetSafetyMechanismCollection()
        {
            return SafetyMechanismModelCache.Select(x => x.Value);
        }

        #endregion // Safety Mechanism


        #region Safety Goal

        public int AddNewSafetyGoal()
        {
            var model = new SafetyGoalModel { Id = _safetyGoalNextId, Name = "SG" + _safetyGoalNextId };
            return AddNewObject(model, SafetyGoalModelCache, ref _safetyGoalNextId);
        }

        /// <summary>
        /// Items pointing at a removed goal are reset to NoRefId. ItemLogic has no case for
        /// SafetyGoalId, so only the property and its messages change.
        /// </summary>
        public List<SafetyGoalModel> RemoveSafetyGoal(List<int> ids)
        {
            var removedModels = RemoveObjects(ids, SafetyGoalModelCache);

            HashSet<int> removedIds = new HashSet<int>(ids);
            foreach (var item in this.GetItemCollection())
            {
                if (removedIds.Contains(item.SafetyGoalId))
                {
                    ModelUid uid = new ModelUid(item);
                    SetModelProp(uid, "SafetyGoalId", NoRefId, item.SafetyGoalId);
                }
            }

            return removedModels;
        }

        public IEnumerable<SafetyGoalModel> GetSafetyGoalCollection()
        {
            return SafetyGoalModelCache.Select(x => x.Value);
        }

        #endregion // Safety Goal


        #region Other methods

        /// <summary>
        /// Walks every item that has a component designator. If the new data has that designator
        /// and its fit differs from the item's, the item takes the new fit, announces it, and
        /// refreshes its latent and single-point fits. If the designator is missing from the data,
        /// it is cleared. Items with an empty designator are left alone.
        /// </summary>
        public void UpdateFitData(Dictionary<string, FitDataModel> data)
        {
            List<int> updatedFunctionIds = new List<int>();
            foreach (var item in ItemModelCache.Values)
            {
                bool updated = false;
                if (!string.IsNullOrEmpty(item.ComponentDesignator))
                {
                    if (data.TryGetValue(item.ComponentDesignator, out var fitData))
                    {
                        // The comparison goes through Helper.DoubleEqual, so an item whose fit is
                        // unchanged causes no messages and no recalculation.
                        if (!Helper.DoubleEqual(fitData.Fit, item.ItemFit))
                        {
                            item.ItemFit = fitData.Fit;
                            var message = new ModelChangeMessage<ItemModel>
                            {
                                Sender = item,
                                Id = item.Id,
                                Property = "ItemFit",
                                Value = item.ItemFit
                            };
                            _messenger.Send(message, item.Id);
                            _messenger.Send(message);
                            UpdateLatentFit(item);
                            UpdateSinglePointFit(item);

                            updated = true;
                        }
                    }
                    else
                    {
                        // An item whose designator no longer exists in the new data is detached,
                        // so it no longer points at a missing key.
                        item.ComponentDesignator = string.Empty;
                        var message = new ModelChangeMessage<ItemModel>
                        {
                            Sender = item,
                            Id = item.Id,
                            Property = "ComponentDesignator",
                            Value = item.ComponentDesignator
                        };
                        _messenger.Send(message, item.Id);
                        _messenger.Send(message);

                        updated = true;
                    }

                    // Changes are written directly here instead of through SetModelProp, so
                    // ItemLogic does not run. The lambdas of the affected functions are collected
                    // and updated after the loop instead; an id can appear more than once.
                    if (updated && item.FunctionId != NoRefId)
                    {
                        updatedFunctionIds.Add(item.FunctionId);
                    }
                }
            }

            foreach (var id in updatedFunctionIds)
            {
                this.UpdateFunctionLambda(id);
            }
            // The metrics are recomputed once after all items. They do not read FitDataModelCache,
            // so replacing the cache after this point does not change the result.
            UpdateSafetyMetrics();

            // The cache and the settings now share the caller's dictionary, so later changes by
            // the caller are visible in both.
            FitDataModelCache = data;
            Settings.FitData = data;
            _messenger.Send(new CollectionChangeMessage<string, FitDataModel> { Sender = FitDataModelCache, Reset = true });
        }

        /// <summary>
        /// A missing designator gives the default value of FitDataModel. A null designator makes
        /// TryGetValue throw ArgumentNullException.
        /// </summary>
        public FitDataModel GetFitDataModel(string designator)
        {
            FitDataModelCache.TryGetValue(designator, out var fitData);
            return fitData;
        }

        public IEnumerable<FitDataModel> GetFitDataCollection()
        {
            return FitDataModelCache.Values;
        }

        /// <summary>
        /// The dictionaries are new copies, but they hold the same model objects that stay live in
        /// this instance. Settings goes through Clone.
        /// </summary>
        public ProjectFileModel GetProjectFileModel()
        {
            return new ProjectFileModel
            {
                ItemModels = new Dictionary<int, ItemModel>(this.ItemModelCache),
                FunctionModels = new Dictionary<int, FunctionModel>(this.FunctionModelCache),
                DiagnosticModels = new Dictionary<int, DiagnosticModel>(this.DiagnosticModelCache),
                SafetyMechanismModels = new Dictionary<int, SafetyMechanismModel>(this.SafetyMechanismModelCache),
                SafetyGoalModels = new Dictionary<int, SafetyGoalModel>(this.SafetyGoalModelCache),
                Settings = Settings.Clone() as SettingsModel
            };
        }

        #endregion // Other methods

        #region Privates

        /// <summary>
        /// Takes the id from the counter and then increments it, so a counter at 5 gives key 5 and
        /// leaves 6. Callers set model.Id from the same counter before calling. The Added message
        /// carries no token and is sent after the model is in the cache.
        /// </summary>
        private int AddNewObject<T>(T model, Dictionary<int, T> cache, ref int nextId)
        {
            int id = nextId++;
            cache.Add(id, model);
            _messenger.Send(new CollectionChangeMessage<T> { Added = new List<T> { model } });
            return id;
        }

        /// <summary>
        /// Ids not in the cache are skipped, and a duplicate id is removed only once because its
        /// second lookup misses. The Removed message is sent even when nothing was removed.
        /// </summary>
        private List<T> RemoveObjects<T>(List<int> ids, Dictionary<int, T> cache)
        {
            var removedModels = new List<T>();
            foreach (var id in ids)
            {
                if(cache.TryGetValue(id, out var model))
                {
                    cache.Remove(id);
                    removedModels.Add(model);
                }
            }
            _messenger.Send(new CollectionChangeMessage<T> { Removed = removedModels });

            return removedModels;
        }

        /// <summary>
        /// Runs after the property is already set. It decides which derived values depend on the
        /// changed item property and recomputes them. Lambda and per-item fits come before
        /// UpdateSafetyMetrics, because the metrics read the stored fits.
        /// </summary>
        private void ItemLogic(ItemModel model, string property, object value, object oldValue)
        {
            switch(property)
            {
                case nameof(ItemModel.ModeRatio):
                case nameof(ItemModel.ItemFit):
                    UpdateFunctionLambda(model.FunctionId);
                    UpdateLatentFit(model);
                    UpdateSinglePointFit(model);
                    UpdateSafetyMetrics();
                    break;

                case nameof(ItemModel.ComponentDesignator):
                    // An empty or non-string designator only triggers the recomputations. A
                    // non-empty one must be a key of FitDataModelCache, because the indexer throws
                    // KeyNotFoundException otherwise.
                    if (value is string valueDesignator && !string.IsNullOrEmpty(valueDesignator))
                    {
                        model.ItemFit = FitDataModelCache[valueDesignator].Fit;
                        var message = new ModelChangeMessage<ItemModel>
                        {
                            Sender = model,
                            Id = model.Id,
                            Property = nameof(ItemModel.ItemFit),
                            Value = model.ItemFit
                        };
                        // The new ItemFit is sent only with the item's id as token, not as a
                        // tokenless broadcast.
                        _messenger.Send(message, model.Id);
                    }
                    UpdateFunctionLambda(model.FunctionId);
                    UpdateLatentFit(model);
                    UpdateSinglePointFit(model);
                    UpdateSafetyMetrics();
                    break;

                // Both the new and the previous function get their lambdas recomputed, because the
                // item's share moves from one to the other. oldValue must be an int here, and a
                // NoRefId side is skipped by UpdateFunctionLambda. Metrics are not recomputed,
                // since they do not depend on functions.
                case nameof(ItemModel.FunctionId):
                    UpdateFunctionLambda(model.FunctionId);
                    UpdateFunctionLambda((int)oldValue);
                    break;

                case "Name":
                    // ComponentLogic needs the old name to move the item from its previous
                    // component entry to the new one.
                    ComponentLogic.UpdateComponentItemMapOnNameChange(ItemModelCache, model, (string)oldValue, (string)value);
                    UpdateSafetyMetrics();
                    break;

                case nameof(ItemModel.SafetyViolation):
                    ComponentLogic.UpdateComponentData(ItemModelCache, model);
                    UpdateLatentFit(model);
                    UpdateSinglePointFit(model);
                    UpdateSafetyMetrics();
                    break;

                case nameof(ItemModel.HasLatentSafetyViolation):
                    ComponentLogic.UpdateComponentData(ItemModelCache, model);
                    UpdateLatentFit(model);
                    UpdateSinglePointFit(model);
                    UpdateSafetyMetrics();
                    break;

                case nameof(ItemModel.LatentSafetyMechanismCoverage):
                    UpdateLatentFit(model);
                    UpdateSafetyMetrics();
                    break;

                case nameof(ItemModel.SafetyMechanismId):
                    UpdateSinglePointFit(model);
                    UpdateSafetyMetrics();
                    break;

                case nameof(ItemModel.SafetyControlled):
                    UpdateSinglePointFit(model);
                    UpdateSafetyMetrics();
                    break;

            }
        }

        /// <summary>
        /// Compute FMEDA metrics.
        /// At this point, it is assumed that ItemFit, SafetyViolation and SafetyMechanismId are updated
        /// </summary>
        private void UpdateSafetyMetrics()
        {
            // For each component in the map, adds up the SinglePointFit of its items that have
            // SafetyViolation set and the LatentFit of its items that have
            // HasLatentSafetyViolation set. It also adds a fit to the safety or non-safety total
            // depending on the component's IsSafetyRelated flag. For a component with no item ids,
            // fit stays 0.0.
            var safetyMetrics = new SafetyMetricsModel();
            foreach (var kv in ComponentLogic.ComponentItemsMap)
            {
                var name = kv.Key;
                var itemIds = kv.Value;
                // Every component name in the items map must also be a key in ComponentCache, and
                // every listed item id must be a key in ItemModelCache; otherwise the indexers
                // throw.
                var component = ComponentLogic.ComponentCache[name];

                double fit = 0.0;
                foreach (var id in itemIds)
                {
                    var item = ItemModelCache[id];
                    fit = item.ItemFit;
                    if (item.SafetyViolation)
                    {
                        safetyMetrics.TotalSinglePointFailureRate += item.SinglePointFit;
                    }

                    if (item.HasLatentSafetyViolation)
                    {
                        safetyMetrics.TotalLatentFailureRate += item.LatentFit;
                    }
                }

                safetyMetrics.TotalFailureRate += fit;

                if (component.IsSafetyRelated)
                {
                    safetyMetrics.TotalSafetyFailureRate += fit;
                }
                else
                {
                    safetyMetrics.TotalNonSafetyFailureRate += fit;
                }
            }

            // The single-point metric is 1 minus the single-point rate over the safety-related
            // rate: 5 over 100 gives 0.95. The latent metric divides by the safety rate minus the
            // single-point rate: 19 over (100 - 5) gives 1 - 0.2 = 0.8.
            safetyMetrics.SinglePointFaultsMetric = 1.0 - (safetyMetrics.TotalSinglePointFailureRate / safetyMetrics.TotalSafetyFailureRate);
            safetyMetrics.LatentFaultsMetric = 1.0 - (safetyMetrics.TotalLatentFailureRate / (safetyMetrics.TotalSafetyFailureRate - safetyMetrics.TotalSinglePointFailureRate));

            SafetyMetrics = safetyMetrics;

            var message = new ModelChangeMessage<SafetyMetricsModel>
            {
                Sender = safetyMetrics
            };
            // The metrics message has no id and no token, so it reaches only listeners registered
            // without a token.
            _messenger.Send(message);
        }



        private void UpdateSinglePointFit(ItemModel model)
        {
            // Coverage counts only when the item is safety controlled and its SafetyMechanismId is
            // in the cache. NoRefId or an unknown id gives no mechanism and therefore coverage 0.
            var safetyMechanism = model.SafetyControlled && SafetyMechanismModelCache.TryGetValue(model.SafetyMechanismId, out var result) ? result : null;
            model.SinglePointFit = this.ComputeSinglePointFit(model, safetyMechanism);

            var message = new ModelChangeMessage<ItemModel>
            {
                Sender = model,
                Id = model.Id,
                Property = nameof(ItemModel.SinglePointFit),
                Value = model.SinglePointFit
            };

            _messenger.Send(message, model.Id);
        }

        private double ComputeSinglePointFit(ItemModel model, SafetyMechanismModel sm)
        {
            var diagCoverage = sm?.DiagnosticCoverage ?? 0.0;
            // Fit 100 with ratio 0.4 and coverage 0.9 gives 100 × 0.4 × 0.1 = 4. With no mechanism
            // it gives 100 × 0.4 = 40.
            return model.ItemFit * model.ModeRatio * (1.0 - diagCoverage); 
        }

        private void UpdateLatentFit(ItemModel model)
        {
            // Uses the item's own LatentSafetyMechanismCoverage, not a mechanism from the cache.
            // Fit 100 with ratio 0.4 and coverage 0.6 gives 100 × 0.4 × 0.4 = 16.
            model.LatentFit = model.ItemFit * model.ModeRatio * (1.0 - model.LatentSafetyMechanismCoverage);

            var message = new ModelChangeMessage<ItemModel>
            {
                Sender = model,
                Id = model.Id,
                Property = nameof(ItemModel.LatentFit),
                Value = model.LatentFit
            };

            _messenger.Send(message, model.Id);
        }

        private void UpdateFunctionLambda(int funcId)
        {
            // NoRefId or a function that has been removed has nothing to update, so the call
            // returns silently.
            if (!FunctionModelCache.TryGetValue(funcId, out var model))
            {
                return;
            }
            model.Lambda = this.ComputeFunctionLambda(model.Id);
            var message = new ModelChangeMessage<FunctionModel>
            {
                Sender = model,
                Id = model.Id,
                Property = "Lambda",
                Value = model.Lambda
            };
            _messenger.Send(message, model.Id);
        }

        /// <summary>
        /// Only a DiagnosticCoverage change has follow-up work; renaming a mechanism, for example,
        /// recomputes nothing.
        /// </summary>
        private void SafetyMechanismLogic(SafetyMechanismModel model, string property, object value, object oldValue = null)
        {
            switch (property)
            {
                case nameof(SafetyMechanismModel.DiagnosticCoverage):
                    this.UpdateAllSinglePointFits(model);
                    UpdateSafetyMetrics();
                    break;
            }
        }

        /// <summary>
        /// Every item pointing at this mechanism is recomputed. As in UpdateSinglePointFit, the
        /// coverage only counts for an item that is safety controlled.
        /// </summary>
        private void UpdateAllSinglePointFits(SafetyMechanismModel sm)
        {
            foreach (var im in this.GetItemCollection())
            {
                if (im.SafetyMechanismId == sm.Id)
                {
                    im.SinglePointFit = this.ComputeSinglePointFit(im, im.SafetyControlled ? sm : null);

                    var message = new ModelChangeMessage<ItemModel>
                    {
                        Sender = im,
                        Id = im.Id,
                        Property = nameof(ItemModel.SinglePointFit),
                        Value = im.SinglePointFit
                    };

                    // Like the other derived-value updates, this message goes only to the item's
                    // id token; the caller recomputes the metrics afterwards.
                    _messenger.Send(message, im.Id);
                }
            }
        }
        #endregion // Privates
    }
}
