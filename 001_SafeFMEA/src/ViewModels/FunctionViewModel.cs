/*
 * A view model mirrors one FunctionModel's fields and carries edits in both directions. When the
 * view sets a property, the setter stores the value and passes it to AppLogic through
 * SetModelProp. When the model changes, a ModelChangeMessage reaches ReceiveFunctionChange, and
 * the setters only raise change notifications. The _isModelUpdate flag picks the direction: while
 * it is true, setters notify instead of writing back.
 */
using System.Collections.Generic;
using System.Reflection;
using SafeFMEA.Models;
using SafeFMEA.Logic;
using SafeFMEA.Messages;

namespace SafeFMEA.ViewModels
{
    #region FunctionViewModel
	public class FunctionViewModel : ViewModelBase
	{
		private int _id;
		private string _name;
		private string _description;
        private double _lambda;
		private bool _hasDiagnostic;
        private readonly AppLogic _app;
        private readonly ModelUid _modelUid;
        /// <summary>
        /// True while values come from the model (construction or a received message). Setters then
        /// raise notifications and skip SetModelProp.
        /// </summary>
        private bool _isModelUpdate;
		/// <summary>
		/// Static, so every instance shares it. The Properties initializer copies its current value
		/// when each instance is created.
		/// </summary>
		private static Dictionary<string, PropertyInfo> _properties = null;

        #region Properties

		public int Id
		{
			get
			{
				return _id;
			}
			set
			{
				// Setting an equal value neither notifies nor writes to the model. For Lambda this
				// is exact double equality, so 0.1 set twice is skipped.
				if (_id == value)
				{
					return;
				}

				_id = value;
				if (_isModelUpdate)
				{
					RaisePropChanged("Id");
				}
				else
				{
					_app.SetModelProp(_modelUid, "Id", _id);                   
				}
			}
		}

		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				if (_name == value)
				{
					return;
				}

				_name = value;
				if (_isModelUpdate)
				{
					RaisePropChanged("Name");
				}
				else
				{
					_app.SetModelProp(_modelUid, "Name", _name);                   
				}
			}
		}

		public string Description
		{
			get
			{
				return _description;
			}
			set
			{
				if (_description == value)
				{
					return;
				}

				_description = value;
				if (_isModelUpdate)
				{
					RaisePropChanged("Description");
				}
				else
				{
					_app.SetModelProp(_modelUid, "Description", _description);                   
				}
			}
		}

        public double Lambda
		{
			get
			{
				return _lambda;
			}
			set
			{
				if (_lambda == value)
				{
					return;
				}

				_lambda = value;
				if (_isModelUpdate)
				{
					RaisePropChanged("Lambda");
				}
				else
				{
					_app.SetModelProp(_modelUid, "Lambda", _lambda);                   
				}
			}
		}


        public bool HasDiagnostic
		{
			get
			{
				return _hasDiagnostic;
			}
			set
			{
				if (_hasDiagnostic == value)
				{
					return;
				}

				if (_isModelUpdate)
				{
					_hasDiagnostic = value;
					RaisePropChanged("HasDiagnostic");
				}
				else
				{
					_hasDiagnostic = value;
					_app.SetModelProp(_modelUid, "HasDiagnostic", _hasDiagnostic);
				}
			}
		}		

		protected override Dictionary<string, PropertyInfo> Properties
		{ get; set; } = _properties;

        #endregion

        #region Ctor

        /// <summary>
        /// Do not remove. Needed just to not break the functionality of the ViewModelBase
        /// (e.g. its being instantiated inside a method called by a dependency injection mechanism).
        /// </summary>
		public FunctionViewModel()
        {
            // The flag stays true because this constructor never assigns _app, so no setter can
            // reach SetModelProp.
            _isModelUpdate = true;
        }

		public FunctionViewModel(FunctionModel model, AppLogic app)
		{
            _modelUid = new ModelUid(model);
			// The flag must stay true while copying, because _app is only assigned afterwards and
			// setters must not call SetModelProp yet.
			_isModelUpdate = true;
			Id = model.Id;
			Name= model.Name;
			Description = model.Description;
            Lambda = model.Lambda;
			HasDiagnostic = model.HasDiagnostic;
			_isModelUpdate = false;
            _app = app;
            // Messages registered under this function's Id are routed to ReceiveFunctionChange.
            _app.Messenger.Register<ModelChangeMessage<FunctionModel>>(this,Id, ReceiveFunctionChange);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Detaches the viewmodel: unregisters the model change messages related to this object.
        /// </summary>
        public override void Detach()
        {
            _app.Messenger.Unregister<ModelChangeMessage<FunctionModel>>(this,_modelUid.Id);
        }

        private void ReceiveFunctionChange(ModelChangeMessage<FunctionModel> e)
        {
            _isModelUpdate = true;
            // With the flag raised, the setter that SetProperty reaches only notifies the view and
            // does not write the value back to the model it came from.
            SetProperty(e.Property, e.Value);
            _isModelUpdate = false;
        }

        #endregion
    }

	#endregion
}
