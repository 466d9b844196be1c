using System.Collections.Generic;
using System.Reflection;

namespace SafeFMEA.Models
{
	/// <summary>
	/// Named function that items link to through FunctionId. Lambda is derived from its items.
	/// Each property's sensitivity is only itself.
	/// </summary>
	public class FunctionModel : ModelBase
	{
		private static Dictionary<string, PropertyInfo> _properties = null;
		private static Dictionary<string, string[]> _sensitivity = null;
		public int Id { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		public double Lambda { get; set; }
		public bool HasDiagnostic { get; set; }

		protected override Dictionary<string, PropertyInfo> Properties { get; set; } = _properties;
		protected override Dictionary<string, string[]> Sensitivity { get; set; } = _sensitivity;

		public FunctionModel() : base() { }
	}
}
