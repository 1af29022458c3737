namespace Frameworks.IOC.ServiceLocator.Interfaces
{
	/// <summary>
	/// The bootstrap the ServiceLocator loads by reflection: it reads the context file and
	/// answers for components and option packages.
	/// </summary>
	public interface IInitialContext
	{
		void Load(string bootstrapInfo);

		void SetProperties(IOptions properties);

		IComponentContext GetComponentContext(string componentName);

		IOptions GetOptionPackage(string packageName);
	}
}
