namespace Frameworks.IOC.ServiceLocator.Interfaces
{
	/// <summary>
	/// One option: a key with a string value or a list of options.
	/// </summary>
	public interface IOption
	{
		string Key
		{
			get;
			set;
		}
		string Value
		{
			get;
			set;
		}
		IOptions OptionList
		{
			get;
			set;
		}
		OptionValueType ValueType
		{
			get;
			set;
		}
	}
}
