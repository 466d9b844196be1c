namespace SafeFMEA.Models
{
	/// <summary>
	/// FIT of one component, keyed by its designator in the imported FIT data.
	/// </summary>
	public class FitDataModel
	{
		public string Designator { get; set; }
		public double Fit { get; set; }
	}
}
