namespace SafeFMEA.Infrastructure
{
	/// <summary>
	/// Gets and sets a property by its name.
	/// </summary>
	public interface IPropertyGetSet
	{
		object GetProperty(string field);
		void SetProperty(string field, object value);
	}
}
