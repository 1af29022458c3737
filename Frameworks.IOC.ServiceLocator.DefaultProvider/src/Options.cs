/*
 * A named Hashtable of string options whose indexer throws on an unknown key instead of returning
 * null, with helpers that parse a stored value as an int, bool or decimal.
 */
using Frameworks.IOC.ServiceLocator.Interfaces;
using System.Collections;
using Frameworks.Exceptions;

namespace Frameworks.IOC.ServiceLocator.DefaultProvider
{
	/// <summary>
	/// Summary description for Options.
	/// </summary>
	public class Options : Hashtable, IOptions
	{
		string _name;

		public string this[string key]
		{
			get
			{
				if (!base.ContainsKey(key))
				{
					// Reading a missing key fails here, while writing through the setter adds the
					// key or overwrites it.
					throw new GenericException("Options Key does not exist: " + key);
				}
				return (string)base[key];
			}
			set
			{
				base[key] = value;
			}
		}

		public void Add(string key, string value)
		{
			// Hashtable.Add throws on a key that is already present, unlike the indexer setter.
			base.Add(key, value);
		}

		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		public int GetIntValue(string key)
		{
			// Parse throws FormatException on text that is not a number; a stored "12" gives 12.
			return int.Parse(this[key]);
		}

		public bool GetBoolValue(string key)
		{
			return bool.Parse(this[key]);
		}

		public decimal GetDecimalValue(string key)
		{
			return decimal.Parse(this[key]);
		}

	}
}
