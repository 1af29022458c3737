/*
 * Loads a bootstrap XML file and hands out component settings and named option packages read from
 * it. Load must come first, and SetProperties after it, because both the getters and SetProperties
 * go through the binding that Load creates. Each getter builds a new object per call and lets the
 * binding fill it.
 */
using Frameworks.IOC.ServiceLocator.Interfaces;

namespace Frameworks.IOC.ServiceLocator.DefaultProvider
{
	/// <summary>
	/// Summary description for InitialContext.
	/// </summary>
	public class InitialContext : IInitialContext
	{
		string _bootstrapInfo;
		/// <summary>
		/// Static, so a Load on any instance replaces the binding that every InitialContext uses.
		/// </summary>
		private static XmlBinding _xmlBinding = null;
		private IOptions _properties;

		public InitialContext()
		{

		}

		public string BootstrapInfo
		{
			get	{ return _bootstrapInfo; }
			set	{ _bootstrapInfo = value; }
		}

		public void Load(string bootstrapInfo)
		{
			_bootstrapInfo = bootstrapInfo;
			// The new binding starts without properties, so substitutions given earlier through
			// SetProperties no longer apply until it is called again.
			_xmlBinding = new XmlBinding(bootstrapInfo);
		}

		public void SetProperties(IOptions properties)
		{
			_properties = properties;
			_xmlBinding.SetProperties(properties);
		}

		public IComponentContext GetComponentContext(string componentName)
		{
			ComponentContext component = new ComponentContext();
			component.Init(componentName);

			_xmlBinding.BindComponentContext(component);
			return component;
		}

		public IOptions GetOptionPackage(string packageName)
		{
			Options package = new Options();
			package.Name = packageName;

			_xmlBinding.BindOptionsPackage(package);
			return package;
		}
	}
}
