namespace Frameworks.IOC.ServiceLocator.Interfaces
{
	/// <summary>
	/// Implemented by every component the ServiceLocator creates; it is handed its options once.
	/// </summary>
	public interface IComponentType
	{
		void SetOptions(IOptions options);
	}
}
