namespace SafeFMEA.Models
{
	/// <summary>
	/// A component of the analysis: the items that share a Name.
	/// </summary>
	public class ComponentModel
	{
		public string Name { get; set; }
		/// <summary>
		/// True when any of its items has a safety violation or a latent safety violation.
		/// </summary>
		public bool IsSafetyRelated { get; set; }
	}
}
