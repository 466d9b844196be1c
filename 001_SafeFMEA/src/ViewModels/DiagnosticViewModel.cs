/*
 * Wraps one DiagnosticModel for binding. Each property setter raises a change notification and,
 * when the change came from the user, forwards the new value to AppLogic.SetModelProp under the
 * model's ModelUid. Changes that AppLogic publishes as ModelChangeMessage<DiagnosticModel> arrive
 * in ReceiveDiagnosticChange. That handler sets the property by name with _isModelUpdate raised,
 * so the value is shown but not sent back. The constructor uses the same flag while it copies the
 * model's values.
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
    /// <summary>
    /// View layer for one diagnostic. Edits go to the application logic; changes from the record
    /// only update the view.
    /// </summary>
    public class DiagnosticViewModel : ViewModelBase
    {
        private int _id;

        public int Id
        {
            get => _id;
            set
            {
                // An unchanged value returns before any notification or write, so assigning the
                // same value again does not call AppLogic.
                if (_id == value)
                    return;
                _id = value;
                RaisePropChanged(nameof(Id));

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

        private string _mechanism;

        public string Mechanism
        {
            get => _mechanism;
            set
            {
                if (_mechanism == value)
                    return;
                _mechanism = value;
                RaisePropChanged(nameof(Mechanism));

                if (_isModelUpdate)
                    return;
                _app.SetModelProp(_modelUid, nameof(Mechanism), Mechanism);
            }
        }

        private double _detectionTime;

        public double DetectionTime
        {
            get => _detectionTime;
            set
            {
                if (_detectionTime == value)
                    return;
                _detectionTime = value;
                RaisePropChanged(nameof(DetectionTime));

                if (_isModelUpdate)
                    return;
                _app.SetModelProp(_modelUid, nameof(DetectionTime), DetectionTime);
            }
        }

        private double _notificationTime;

        public double NotificationTime
        {
            get => _notificationTime;
            set
            {
                if (_notificationTime == value)
                    return;
                _notificationTime = value;
                RaisePropChanged(nameof(NotificationTime));

                if (_isModelUpdate)
                    return;
                _app.SetModelProp(_modelUid, nameof(NotificationTime), NotificationTime);
            }
        }

        protected override Dictionary<string, System.Reflection.PropertyInfo> Properties { get; set; } =
            _properties;

        private readonly AppLogic _app;
        private readonly ModelUid _modelUid;
        /// <summary>
        /// True while a value comes from the model rather than the user. The setters then skip
        /// SetModelProp, so a model change is not written back to the model it came from.
        /// </summary>
        private bool _isModelUpdate;
        private static Dictionary<string, System.Reflection.PropertyInfo> _properties;


        public DiagnosticViewModel(DiagnosticModel model, AppLogic app)
        {
            // The flag is raised for the whole constructor, so copying the initial values makes no
            // SetModelProp calls.
            _isModelUpdate = true;

            _app = app;

            _modelUid = new ModelUid(model);
            Id = model.Id;
            Name = model.Name;
            Mechanism = model.Mechanism;
            DetectionTime = model.DetectionTime;
            NotificationTime = model.NotificationTime;

            // The diagnostic's Id is the registration token, so only change messages sent with
            // that token reach this view model.
            _app.Messenger.Register<ModelChangeMessage<DiagnosticModel>>(this, Id, ReceiveDiagnosticChange);
            _isModelUpdate = false;
        }

        public override void Detach()
        {
            _app.Messenger.Unregister<ModelChangeMessage<DiagnosticModel>>(this, _modelUid.Id);
        }


        private void ReceiveDiagnosticChange(ModelChangeMessage<DiagnosticModel> e)
        {
            _isModelUpdate = true;
            // SetProperty sets the property named in the message. With the flag set, that
            // property's setter updates the field and notifies, but makes no SetModelProp call.
            SetProperty(e.Property, e.Value);
            _isModelUpdate = false;
        }
    }
}
