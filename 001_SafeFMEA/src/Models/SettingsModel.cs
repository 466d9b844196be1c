/*
 * Holds project-wide flags, five of them on by default, and the FIT data table with its path.
 */
using System;
using System.Collections.Generic;
using MessagePack;

namespace SafeFMEA.Models
{
	public class SettingsModel : ICloneable
	{
		public bool Component { get; set; } = true;
		public bool Safety { get; set; } = true;
		public bool Iso26262Mode { get; set; } = true;
		public bool Diagnostic { get; set; } = true;
		public bool Function { get; set; } = true;
		public bool Process { get; set; }
		public bool Product { get; set; }
		public string FitDataPath { get; set; }
		public Dictionary<string, FitDataModel> FitData { get; set; }
		[IgnoreMember]
		public bool Detection { get { return Process || (!Process && Diagnostic); } }
		public object Clone()
		{
			// A shallow copy, so the clone and the original share one FitData dictionary.
			return MemberwiseClone();
		}
	}
}
