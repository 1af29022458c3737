namespace Frameworks.IOC.ServiceLocator.Interfaces
{
	/// <summary>
	/// What a Ref says of one component: where its class is and which options it gets.
	/// </summary>
	public interface IComponentContext
	{
		string Name
		{
			get;
			set;
		}
		string AssemblyFile
		{
			get;
			set;
		}
		string ClassName
		{
			get;
			set;
		}
		string BaseName
		{
			get;
			set;
		}
		ComponentType Type
		{
			get;
			set;
		}
		IOptions ContextOptions
		{
			get;
			set;
		}
		int PoolCount
		{
			get;
			set;
		}
	}
}
