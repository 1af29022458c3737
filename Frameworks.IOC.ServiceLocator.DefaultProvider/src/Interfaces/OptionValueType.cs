namespace Frameworks.IOC.ServiceLocator.Interfaces
{
	/// <summary>
	/// Kind of an option's value; no caller names a member yet.
	/// </summary>
	public enum OptionValueType
	{
	}
}
