/*
 * Names an item type by id; ModelBase builds its by-name property map and default sensitivities,
 * since both static fields stay null.
 */
using System.Collections.Generic;
using System.Reflection;

namespace SafeFMEA.Models
{
	public class ItemTypeModel : ModelBase
	{
		private static Dictionary<string, PropertyInfo> _properties = null;
		private static Dictionary<string, string[]> _sensitivity = null;
		public int Id { get; set; }
		public string Name { get; set; }


		protected override Dictionary<string, PropertyInfo> Properties { get; set; } = _properties;
		protected override Dictionary<string, string[]> Sensitivity { get; set; } = _sensitivity;

		public ItemTypeModel() : base() { }
	}
}
