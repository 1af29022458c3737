using System.Collections;

namespace Frameworks.IOC.ServiceLocator.Interfaces
{
	/// <summary>
	/// A named package of string options, enumerable as DictionaryEntry.
	/// </summary>
	public interface IOptions : IDictionary
	{
		string Name
		{
			get;
			set;
		}

		string this[string key]
		{
			get;
			set;
		}

		void Add(string key, string value);
	}
}
