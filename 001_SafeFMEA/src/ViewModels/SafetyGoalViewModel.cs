/*
 * Mirrors one SafetyGoalModel's Id, Name and Goal as bindable properties and keeps view and model
 * in step both ways. A user edit goes through a setter, raises a change notification and is passed
 * to AppLogic.SetModelProp under the ModelUid. A change announced on the app messenger returns
 * through ReceiveSafetyGoalChange and SetProperty. The _isModelUpdate flag marks values that come
 * from the model, so they update the view without being written back.
 */
#region

using System.Collections.Generic;
using GalaSoft.MvvmLight.Messaging;
using SafeFMEA.Logic;
using SafeFMEA.Messages;
using SafeFMEA.Models;

#endregion


namespace SafeFMEA.ViewModels
{
    public class SafetyGoalViewModel : ViewModelBase
    {
        private int _id;

        public int Id
        {
            get => _id;
            set
            {
                // An unchanged value returns here, so it raises no notification and sends nothing
                // to the model.
                if (_id == value)
                    return;
                _id = value;
                RaisePropChanged(nameof(Id));

                // Values copied from the model stop after the notification; only edits made while
                // the flag is false reach SetModelProp.
                if (_isModelUpdate)
                    return;
                _app.SetModelProp(_modelUid, nameof(Id), Id);
            }
        }

        private string _name;

        public string Name
        {
            get => _name;
            set
            {
                if (_name == value)
                    return;
                _name = value;
                RaisePropChanged(nameof(Name));

                if (_isModelUpdate)
                    return;
                _app.SetModelProp(_modelUid, nameof(Name), Name);
            }
        }

        private string _goal;

        public string Goal
        {
            get => _goal;
            set
            {
                if (_goal == value)
                    return;
                _goal = value;
                RaisePropChanged(nameof(Goal));

                if (_isModelUpdate)
                    return;
                _app.SetModelProp(_modelUid, nameof(Goal), Goal);
            }
        }

        protected override Dictionary<string, System.Reflection.PropertyInfo> Properties { get; set; } =
            _properties;

        private readonly AppLogic _app;
        private readonly ModelUid _modelUid;
        private bool _isModelUpdate;
        private static Dictionary<string, System.Reflection.PropertyInfo> _properties;


        public SafetyGoalViewModel(SafetyGoalModel model, AppLogic app)
        {
            // The flag stays set while the model's values are copied in, so the initial copy is
            // not sent back as an edit.
            _isModelUpdate = true;

            _app = app;

            _modelUid = new ModelUid(model);
            Id = model.Id;
            Name = model.Name;
            Goal = model.Goal;

            // The messenger token is Id, read after it was copied from the model, so only change
            // messages sent with that token reach this instance.
            _app.Messenger.Register<ModelChangeMessage<SafetyGoalModel>>(this, Id, ReceiveSafetyGoalChange);
            _isModelUpdate = false;
        }

        public override void Detach()
        {
            _app.Messenger.Unregister<ModelChangeMessage<SafetyGoalModel>>(this, _modelUid.Id);
        }


        private void ReceiveSafetyGoalChange(ModelChangeMessage<SafetyGoalModel> e)
        {
            _isModelUpdate = true;
            SetProperty(e.Property, e.Value);
            _isModelUpdate = false;
        }
    }
}
