/*
 * Mirrors one SafetyMechanismModel's Id, Name, Mechanism and DiagnosticCoverage as bindable
 * properties and keeps view and model in step both ways. Each setter ignores an unchanged value,
 * raises a change notification and, unless the value came from the model, forwards it to
 * AppLogic.SetModelProp under the ModelUid. Model changes arrive as messenger messages and are
 * applied by name through SetProperty while _isModelUpdate is set, so they are not echoed back.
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
    public class SafetyMechanismViewModel : ViewModelBase
    {
        private int _id;

        public int Id
        {
            get => _id;
            set
            {
                if (_id == value)
                    return;
                _id = value;
                RaisePropChanged(nameof(Id));

                // Skipping SetModelProp here means a value that came from the model is shown but
                // not written to it a second time.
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

        private double _diagnosticCoverage;

        public double DiagnosticCoverage
        {
            get => _diagnosticCoverage;
            set
            {
                // The double is compared with ==, so setting the value it already holds is
                // ignored, but NaN never equals itself and is always treated as a change.
                if (_diagnosticCoverage == value)
                    return;
                _diagnosticCoverage = value;
                RaisePropChanged(nameof(DiagnosticCoverage));

                if (_isModelUpdate)
                    return;
                _app.SetModelProp(_modelUid, nameof(DiagnosticCoverage), DiagnosticCoverage);
            }
        }

        protected override Dictionary<string, System.Reflection.PropertyInfo> Properties { get; set; } =
            _properties;

        private readonly AppLogic _app;
        private readonly ModelUid _modelUid;
        private bool _isModelUpdate;
        private static Dictionary<string, System.Reflection.PropertyInfo> _properties;


        public SafetyMechanismViewModel(SafetyMechanismModel model, AppLogic app)
        {
            // The flag is raised before the four properties are copied from the model, so none of
            // those assignments calls SetModelProp.
            _isModelUpdate = true;

            _app = app;

            _modelUid = new ModelUid(model);
            Id = model.Id;
            Name = model.Name;
            Mechanism = model.Mechanism;
            DiagnosticCoverage = model.DiagnosticCoverage;

            // Registration uses the freshly copied Id as token, so only change messages sent with
            // a matching token are delivered to ReceiveSafetyMechanismChange.
            _app.Messenger.Register<ModelChangeMessage<SafetyMechanismModel>>(this, Id, ReceiveSafetyMechanismChange);
            _isModelUpdate = false;
        }

        public override void Detach()
        {
            // Removes this instance's registration for SafetyMechanismModel change messages under
            // the token _modelUid.Id.
            _app.Messenger.Unregister<ModelChangeMessage<SafetyMechanismModel>>(this, _modelUid.Id);
        }


        private void ReceiveSafetyMechanismChange(ModelChangeMessage<SafetyMechanismModel> e)
        {
            // SetProperty gets the property name and value from the message; the flag set around
            // it keeps the setter it reaches from forwarding the value back through SetModelProp.
            _isModelUpdate = true;
            SetProperty(e.Property, e.Value);
            _isModelUpdate = false;
        }
    }
}
