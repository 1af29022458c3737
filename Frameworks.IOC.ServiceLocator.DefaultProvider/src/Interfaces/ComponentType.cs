namespace Frameworks.IOC.ServiceLocator.Interfaces
{
	/// <summary>
	/// How a component is served, from the Type attribute of its Ref.
	/// </summary>
	public enum ComponentType
	{
		None,
		Singleton,
		Factory,
		AbstractFactory,
		List
	}
}
