/*
 * Reads a ServiceLocator XML document and fills component contexts and option sets from it. A
 * component is found as a Ref element by Name, and each BaseRef attribute leads recursively to a
 * BaseRef element whose settings are applied before the referring element's own, so the referring
 * element's values win. Option children add options to the set, and an include option also pulls
 * in an OptionPackage element from OptionPackages. Class, assembly, type, pool count, base name
 * and option values pass through ${key} substitution using the properties set by SetProperties.
 */
using System;
using System.Xml;
using System.Collections;
using Frameworks.Exceptions;
using Frameworks.IOC.XmlSimplePath.DefaultProvider;
using Frameworks.IOC.ServiceLocator.Interfaces;

namespace Frameworks.IOC.ServiceLocator.DefaultProvider
{
	/// <summary>
	/// Summary description for XmlBinding.
	/// </summary>
	public class XmlBinding
	{
		XmlDocument _xmlDocument;
		XmlSimplePathProvider _simplePath;
		static string NODETYPE_REF = "Ref";
		static string NODETYPE_BASEREF = "BaseRef";
		private IOptions _properties;

		public XmlBinding(string targetDocument)
		{
			_xmlDocument = new XmlDocument();
			_xmlDocument.Load(targetDocument);

			_simplePath = new XmlSimplePathProvider(_xmlDocument);
		}

		public void SetProperties(IOptions properties)
		{
			_properties = properties;
		}

		/// <summary>
		/// Replaces each ${key} with that property's value; with Dir=lib, "${Dir}/a.dll" becomes
		/// "lib/a.dll". Placeholders that have no property stay as written, and with no properties
		/// the text comes back unchanged.
		/// </summary>
		private string SubstituteProperties(string source)
		{
			string propertyName;
			string result = source;

			if (_properties != null)
			{
				foreach (DictionaryEntry entry in _properties)
				{
					propertyName = "${" + entry.Key + "}";
					result = result.Replace(propertyName, entry.Value.ToString());
				}
			}
			return result;
		}

		public void BindComponentContext(IComponentContext componentContext)
		{
			// A new set named after the component; the base-ref recursion adds into this same set.
			componentContext.ContextOptions = new Options();
			componentContext.ContextOptions.Name = componentContext.Name;
			BindComponentContext(componentContext, NODETYPE_REF);
		}

		protected void BindComponentContext(IComponentContext componentContext, string refType)
		{

			// The path builder is shared with package lookups and with earlier calls, so it is
			// reset before each lookup.
			_simplePath.ClearNodePath();

			XmlNode refNode;
			// On the first call BaseName is null and the Ref is found by the component's Name;
			// once a BaseRef attribute has set BaseName, the recursive call looks up that BaseRef
			// element instead.
			if (componentContext.BaseName == null)
			{
				_simplePath.AppendNodePath("ServiceLocator");
				_simplePath.AppendNodePath(refType);
				refNode = _simplePath.FirstByAttribute("Name", componentContext.Name);

				if (refNode == null)
				{
					throw new GenericException("Could not find Ref named:" + componentContext.Name);
				}
			}
			else
			{
				_simplePath.AppendNodePath("ServiceLocator");
				_simplePath.AppendNodePath(refType);
				refNode = _simplePath.FirstByAttribute("Name", componentContext.BaseName);

				if (refNode == null)
				{
					throw new GenericException("Could not find BaseRef named:" + componentContext.BaseName);
				}

			}

			// Recursing before reading this element's own attributes means a chain A→B→C applies
			// C, then B, then A, with later values overwriting earlier ones.
			if (refNode.Attributes["BaseRef"] != null)
			{
				componentContext.BaseName = SubstituteProperties(refNode.Attributes["BaseRef"].Value);
				BindComponentContext(componentContext, NODETYPE_BASEREF);
			}
			if (refNode.Attributes["ClassName"] != null)
			{
				componentContext.ClassName = SubstituteProperties(refNode.Attributes["ClassName"].Value);
			}
			if (refNode.Attributes["AssemblyFile"] != null)
			{
				componentContext.AssemblyFile = SubstituteProperties(refNode.Attributes["AssemblyFile"].Value);
			}
			if (refNode.Attributes["Type"] != null)
			{
				// Matching is case-insensitive through ToUpper; an unknown value leaves Type as it
				// was, which stays None unless a base set it.
				switch (SubstituteProperties(refNode.Attributes["Type"].Value).ToUpper())
				{
					case "SINGLETON" :
						componentContext.Type = ComponentType.Singleton;
						break;
					case "FACTORY" :
						componentContext.Type = ComponentType.Factory;
						break;
					case "ABSTRACTFACTORY":
						componentContext.Type = ComponentType.AbstractFactory;
						break;
					case "LIST" :
						componentContext.Type = ComponentType.List;
						break;
				}
			}
			if (refNode.Attributes["PoolCount"] != null)
			{
				// int.Parse throws FormatException if the text after substitution is not a whole
				// number.
				componentContext.PoolCount = int.Parse(SubstituteProperties(refNode.Attributes["PoolCount"].Value));
			}

			// Base options are already in the set at this point, so a plain option with the same
			// key throws, while an override option replaces it.
			BindOptions(componentContext.ContextOptions, refNode);
		}

		/// <summary>
		/// The value comes from the Value attribute, or else from the element's text;
		/// optionOverride decides whether an existing key is replaced or rejected.
		/// </summary>
		protected void BindSingleOption(IOptions options, XmlNode optionNode, bool optionOverride)
		{
			string key = null;
			string value = null;

			if (optionNode.Attributes["Name"] != null)
			{
				key = optionNode.Attributes["Name"].Value;

				if (optionNode.Attributes["Value"] == null)
					value = SubstituteProperties(optionNode.InnerText);
				else
					value = SubstituteProperties(optionNode.Attributes["Value"].Value);
			}

			// InnerText is at least an empty string, so once Name is present the value is never
			// null.
			if (key == null || value == null)
			{
				throw new GenericException("XmlBinding: Invalid Options Xml");
			}

			if (options.Contains(key))
			{
				if (optionOverride)
				{
					options[key] = value;
					return;
				}
				else throw new GenericException("Option already exists.");
			}
			options.Add(key, value);
		}

		
		protected void BindOptions(IOptions options, XmlNode xmlNode)
		{
			// Option elements are searched relative to the given node, either a Ref, a BaseRef or
			// an OptionPackage element.
			XmlSimplePathProvider optionsPath = new XmlSimplePathProvider(xmlNode);

			optionsPath.AppendNodePath("Option");

			XmlNodeList optionsList = optionsPath.SelectNodePath();

			if (optionsList != null)
			{

				foreach(XmlNode optionNode in optionsList)
				{
					if (optionNode.Attributes["Type"] != null)
					{
						// These Type values are compared case-sensitively, and a Type value that
						// matches none of them causes that option to be skipped.
						if (optionNode.Attributes["Type"].Value == "include")
						{
							if (optionNode.Attributes["Package"] != null)
							{
								// The package's own options may contain further includes, which
								// recurse into the same set.
								BindOptionsPackage(options, optionNode.Attributes["Package"].Value);
								continue;
							}
							else throw new GenericException("Package attribute does not exist.");
						}

						if (optionNode.Attributes["Type"].Value == "single")
						{
							BindSingleOption(options, optionNode, false);
							continue;
						}
						if (optionNode.Attributes["Type"].Value == "override")
						{
							BindSingleOption(options, optionNode, true);
							continue;
						}
					}	
					else
					{
						BindSingleOption(options, optionNode, false);
					}
				}
			}
		}

		public void BindOptionsPackage(IOptions options)
		{
			BindOptionsPackage(options, options.Name);
		}

		protected void BindOptionsPackage(IOptions options, string packageName)
		{
			// Resetting the shared path here leaves BindComponentContext unaffected, because it
			// finishes its lookups before it binds options.
			_simplePath.ClearNodePath();

			_simplePath.AppendNodePath("ServiceLocator");
			_simplePath.AppendNodePath("OptionPackages");
			_simplePath.AppendNodePath("OptionPackage");

			XmlNode optionPackageNode = _simplePath.FirstByAttribute("Name", packageName);

			BindOptions(options, optionPackageNode);
		}

	}
}
