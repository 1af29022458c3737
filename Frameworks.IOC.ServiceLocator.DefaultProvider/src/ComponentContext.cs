/*
 * Holds the settings that describe one component: its assembly file, class name, creation type,
 * base name, pool size and option set. Init resets every field for a given name so that a binder
 * can fill them in, and Validate then throws unless the assembly file, class name and type were
 * all set.
 */
using System;
using Frameworks.IOC.ServiceLocator.Interfaces;
using Frameworks.Exceptions;

namespace Frameworks.IOC.ServiceLocator.DefaultProvider
{
	/// <summary>
	/// Summary description for ComponentContext.
	/// </summary>
	public class ComponentContext : IComponentContext
	{
		string _name;
		string _assemblyFile;
		string _baseName;
		string _className;
		ComponentType _type;
		int _poolCount;
		IOptions _contextOptions;

		public void Init(string componentName)
		{
			_name = componentName;
			_assemblyFile = null;
			_baseName = null;
			_className = null;
			_type = ComponentType.None;
			// -1 stands for no pool count given; only a PoolCount attribute in the configuration
			// replaces it.
			_poolCount = -1;
			_contextOptions = null;
		}

		public void Validate()
		{
			// BaseName, PoolCount and ContextOptions are not required, so a component without them
			// still passes.
			if (_assemblyFile == null || _className == null || _type == ComponentType.None)
			{
				throw new Exception("Missing component attributes");
			}
		}

		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}
		public string AssemblyFile
		{
			get { return _assemblyFile; }
			set { _assemblyFile = value; }
		}
		public string ClassName
		{
			get	{ return _className; }
			set		{ _className = value; }
		}
		public string BaseName
		{
			get { return _baseName; }
			set { _baseName = value; }
		}
		public ComponentType Type
		{
			get {return _type; }
			set {_type = value; }
		}
		public IOptions ContextOptions
		{
			get { return _contextOptions; }
			set { _contextOptions = value; }
		}
		public int PoolCount
		{
			get { return _poolCount; }
			set { _poolCount = value; }
		}

	}
}
