namespace SafeFMEA.Models
{
	/// <summary>
	/// Container class with some useful Safety Metrics calculated by <see cref="Logic.AppLogic.UpdateSafetyMetrics"/>
	/// </summary>
	public class SafetyMetricsModel
	{
		/// <summary>
		/// Total FIT of all items.
		/// </summary>
		public double TotalFailureRate { get; set; }
		/// <summary>
		/// Total FIT of all failure modes marked as safety relevant.
		/// </summary>
		public double TotalSafetyFailureRate { get; set; }
		/// <summary>
		/// Total FIT of all failure modes not marked as safety relevant.
		/// </summary>
		public double TotalNonSafetyFailureRate { get; set; }
		/// <summary>
		/// Total FIT for Single Point failure modes, i.e. Safety Failure Modes without and Safety Mechanism (yet).
		/// </summary>
		public double TotalSinglePointFailureRate { get; set; }
		/// <summary>
		/// Total FIT for failure modes with Latent Safety Mechanism (yet).
		/// </summary>
		public double TotalLatentFailureRate { get; set; }
		/// <summary>
		/// Single point faults metric. All members are plain settable values, and nothing in this
		/// class keeps the totals and metrics consistent with each other.
		/// </summary>
		public double SinglePointFaultsMetric { get; set; }
		/// <summary>
		/// Latent faults metric as share of all safety relevant faults.
		/// </summary>
		public double LatentFaultsMetric { get; set; }
	}
}
