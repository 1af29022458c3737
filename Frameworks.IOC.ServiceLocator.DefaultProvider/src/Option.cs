/*
 * Holds one key and value together with a value type tag and an optional nested option list; it
 * has no logic of its own, and every property just stores what is assigned to it.
 */
using System;
using Frameworks.IOC.ServiceLocator.Interfaces;

namespace Frameworks.IOC.ServiceLocator.DefaultProvider
{
	/// <summary>
	/// Summary description for Option.
	/// </summary>
	public class Option : IOption
	{
		string _key;
		string _value;
		IOptions _optionList;
		OptionValueType _valueType;
		
		public Option()
		{
		}

		public string Key
		{
			get { return _key; }
			set	{ _key = value; }
		}
		public string Value
		{
			get { return _value; }
			set	{ _value = value; }
		}
		public IOptions OptionList
		{
			get	{ return _optionList; }
			set	{ _optionList = value; }
		}
		public OptionValueType ValueType
		{
			get { return _valueType; }
			set { _valueType = value; }
		}
	}
}
