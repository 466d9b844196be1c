using System.Collections.Generic;
using System.Reflection;

namespace SafeFMEA.Models
{
	/// <summary>
	/// Named diagnostic that items link to through DiagnosticId. Each property's sensitivity is
	/// only itself.
	/// </summary>
	public class DiagnosticModel : ModelBase
	{
		private static Dictionary<string, PropertyInfo> _properties = null;
		private static Dictionary<string, string[]> _sensitivity = null;
		public int Id { get; set; }
		public string Name { get; set; }
		public string Mechanism { get; set; }
		public double DetectionTime { get; set; }
		public double NotificationTime { get; set; }

		protected override Dictionary<string, PropertyInfo> Properties { get; set; } = _properties;
		protected override Dictionary<string, string[]> Sensitivity { get; set; } = _sensitivity;

		public DiagnosticModel() : base() { }
	}
}
