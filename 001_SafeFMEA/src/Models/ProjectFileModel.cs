/*
 * Bundles all project models, keyed by id, together with the settings and a file version, and
 * brings an older loaded project up to the current version. Migration changes the item models in
 * place and returns the same instance.
 */
using System.Collections.Generic;

namespace SafeFMEA.Models
{
	public class ProjectFileModel
	{
		public Dictionary<int, ItemModel> ItemModels { get; set; }
		public Dictionary<int, FunctionModel> FunctionModels { get; set; }
		public Dictionary<int, DiagnosticModel> DiagnosticModels { get; set; }
		public Dictionary<int, SafetyMechanismModel> SafetyMechanismModels { get; set; }
		public Dictionary<int, SafetyGoalModel> SafetyGoalModels { get; set; }
		public SettingsModel Settings { get; set; }
		public int FileVersion { get; set; } = ProjectFileHelper.CurrentFileVersion;
	}

	public static class ProjectFileHelper
	{
		public const int CurrentFileVersion = 1;

		public static ProjectFileModel MaybeMigrateProjectFileModel(ProjectFileModel model)
		{
			if (model.FileVersion < 1)
				model = MigrateToVersion1(model);

			// If the goal list is present but empty, every item's goal link is reset to NoRefId; a
			// null list leaves the items untouched. In both the migration and this reset,
			// ItemModels must not be null.
			if (model.SafetyGoalModels != null && model.SafetyGoalModels.Count == 0)
			{
				foreach (var itemModel in model.ItemModels.Values)
					itemModel.SafetyGoalId = ModelBase.NoRefId;
			}
			return model;
		}

		private static ProjectFileModel MigrateToVersion1(ProjectFileModel model)
		{
			foreach (var itemModel in model.ItemModels.Values)
			{
				itemModel.SafetyMechanismId = ModelBase.NoRefId;
				itemModel.SafetyGoalId = ModelBase.NoRefId;
				itemModel.LatentSafetyMechanismId = ModelBase.NoRefId;
				itemModel.LatentSafetyMechanismCoverage = 1;
				// For example, ItemFit 10 and ModeRatio 0.3 give SinglePointFit 3.
				itemModel.SinglePointFit = itemModel.ItemFit * itemModel.ModeRatio;
			}

			return model;
		}
	}
}
