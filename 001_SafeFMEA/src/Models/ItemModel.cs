/*
 * Holds one row of the failure analysis: a failure mode of an item with its effects, its severity,
 * occurrence and detection ratings, its failure rates, and integer-id links to a function, a
 * diagnostic, a safety goal and safety mechanisms. Access to properties by name and the
 * sensitivity map come from ModelBase, whose constructor builds both.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using SafeFMEA.Infrastructure;

namespace SafeFMEA.Models
{
	public class ItemModel : ModelBase
	{
		/// <summary>
		/// Never assigned in this class, so the instance property below starts null and the base
		/// constructor builds a new map for each item.
		/// </summary>
		private static Dictionary<string, PropertyInfo> _properties = null;
		private static Dictionary<string, string[]> _sensitivity = null;
		public int Id { get; set; }
		public int FunctionId { get; set; }
		public string Name { get; set; }
		public string Type { get; set; }
		public string Description { get; set; }
		public string FailureMode { get; set; }
		public string LocalEffect { get; set; }
		public string BlockEffect { get; set; }
		public string SystemEffect { get; set; }
		public double Severity { get; set; }
		public double Occurrence { get; set; }
		public double Detection { get; set; }
		public string CounterMeasures { get; set; }
		public string Observations { get; set; }
		public double ModeRatio { get; set; }
		public double ItemFit { get; set; }
		public string ComponentDesignator { get; set; }
		public int DiagnosticId { get; set; }
		public bool SafetyViolation { get; set; }
		public bool SafetyControlled { get; set; }
		/// <summary>
		/// NoRefId (-1) means no safety goal is linked; the two mechanism ids below use it the same
		/// way.
		/// </summary>
		public int SafetyGoalId { get; set; } = NoRefId;
		public int SafetyMechanismId { get; set; } = NoRefId;
		public double SinglePointFit { get; set; }
		public string Assumptions { get; set; }

		public bool HasLatentSafetyViolation { get; set; }
		public int LatentSafetyMechanismId { get; set; } = NoRefId;
		/// <summary>
		/// Starts at 1, the same value a version-0 project file gets when migrated.
		/// </summary>
		public double LatentSafetyMechanismCoverage { get; set; } = 1;
		public double LatentFit { get; set; }

		/// <summary>
		/// Auto-property initializers run before the ModelBase constructor, so the base sees this
		/// value and builds a map only when it is null.
		/// </summary>
		protected override Dictionary<string, PropertyInfo> Properties { get; set; } = _properties;
		protected override Dictionary<string, string[]> Sensitivity { get; set; } = _sensitivity;

		public ItemModel() : base() { }
		/// <summary>
		/// Copies every data field except Id, which stays 0 until the caller sets it. The implicit
		/// base constructor runs first and builds fresh maps, and the last two lines then replace
		/// them with the source's, so both items share the same dictionaries.
		/// </summary>
		public ItemModel(ItemModel itemModel)
		{
			FunctionId = itemModel.FunctionId;
			Name = itemModel.Name;
			Type = itemModel.Type;
			Description = itemModel.Description;
			FailureMode = itemModel.FailureMode;
			LocalEffect = itemModel.LocalEffect;
			BlockEffect = itemModel.BlockEffect;
			SystemEffect = itemModel.SystemEffect;
			Severity = itemModel.Severity;
			Occurrence = itemModel.Occurrence;
			Detection = itemModel.Detection;
			CounterMeasures = itemModel.CounterMeasures;
			Observations = itemModel.Observations;
			ModeRatio = itemModel.ModeRatio;
			ItemFit = itemModel.ItemFit;
			ComponentDesignator = itemModel.ComponentDesignator;
			DiagnosticId = itemModel.DiagnosticId;
			SafetyViolation = itemModel.SafetyViolation;
			SafetyControlled = itemModel.SafetyControlled;
			SafetyGoalId = itemModel.SafetyGoalId;
			SafetyMechanismId = itemModel.SafetyMechanismId;
			SinglePointFit = itemModel.SinglePointFit;
			Assumptions = itemModel.Assumptions;
			HasLatentSafetyViolation = itemModel.HasLatentSafetyViolation;
			LatentSafetyMechanismId = itemModel.LatentSafetyMechanismId;
			LatentSafetyMechanismCoverage = itemModel.LatentSafetyMechanismCoverage;
			LatentFit = itemModel.LatentFit;

			Properties = itemModel.Properties;
			Sensitivity = itemModel.Sensitivity;
		}
	}
}
