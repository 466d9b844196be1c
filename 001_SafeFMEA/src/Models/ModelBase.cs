/*
 * Gives every model by-name read, write and reset of its public read-write properties, plus a map
 * from each property name to a list of names. The constructor collects the properties through
 * reflection before it builds sensitivities from them, and derived classes supply the storage for
 * both maps.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using SafeFMEA.Infrastructure;

namespace SafeFMEA.Models
{
	public abstract class ModelBase : IPropertyGetSet
	{
		public const int NoRefId = -1;
		/// <summary>
		/// Only public instance properties with both a getter and a setter are kept, so the
		/// protected Properties and Sensitivity are left out.
		/// </summary>
		private void InitPropertyGetSetInterface(ModelBase @this)
		{
			if (@this.Properties == null)
			{
				@this.Properties = new Dictionary<string, PropertyInfo>();
				foreach (PropertyInfo property in @this.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
					if (property.CanRead && property.CanWrite)
						@this.Properties.Add(property.Name, property);
			}
		}
		/// <summary>
		/// An unknown name throws KeyNotFoundException, and a value of the wrong type makes
		/// SetValue throw.
		/// </summary>
		public void SetProperty(string field, object value) { Properties[field].SetValue(this, value); }
		public object GetProperty(string field) { return Properties[field].GetValue(this); }
		/// <summary>
		/// String becomes empty, other classes become null, bool becomes false, and int, double and
		/// float become zero. Nullable types become null, and other structs and enums get their
		/// zero value. Any other primitive, such as long, throws NotImplementedException.
		/// </summary>
		public void ClearProperty(string field)
		{
			Type type = Properties[field].PropertyType;
			object value = null;
			if (type.IsClass)
			{
				if (type == typeof(string))
					value = string.Empty;
				else
					value = null;
			}
			else if (type.IsPrimitive)
			{
				if (type == typeof(bool))
					value = false;
				else if (type == typeof(int))
					value = 0;
				else if (type == typeof(double))
					value = 0.0;
				else if (type == typeof(float))
					value = 0.0f;
				else
					throw new NotImplementedException();
			}
			else if (type.IsValueType)
			{
				if (Nullable.GetUnderlyingType(type) != null) // nullable type
					value = null;
				else
					value = Activator.CreateInstance(type);
			}
			else
				throw new NotImplementedException();

			Properties[field].SetValue(this, value);
		}

		public string[] GetSensitivity(string property) { return Sensitivity[property]; }
		/// <summary>
		/// Copies the dictionary but not the arrays it holds.
		/// </summary>
		public Dictionary<string, string[]> GetSensitivityList() { return new Dictionary<string, string[]>(Sensitivity); }
		private void InitDefaultSensitivities(ModelBase model)
		{
			// An existing map is kept and SensitivityOverrides is skipped.
			if (Sensitivity != null)
				return;
			Sensitivity = new Dictionary<string, string[]>();
			foreach (var prop in model.Properties)
				Sensitivity[prop.Key] = new string[] { prop.Key };
			SensitivityOverrides();
		}
		/// <summary>
		/// Called from the base constructor before any derived constructor body, so an override
		/// sees field initializers but not values set in that body.
		/// </summary>
		protected virtual void SensitivityOverrides() { }


		protected abstract Dictionary<string, PropertyInfo> Properties { get; set; }
		protected abstract Dictionary<string, string[]> Sensitivity { get; set; }

		protected ModelBase()
		{
			InitPropertyGetSetInterface(this);
			InitDefaultSensitivities(this);
		}
	}
}
