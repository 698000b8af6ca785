/*
 * Declares three titled parameter shapes that differ only in their value: a plain string, a
 * ParameterSet, or an IValueStore collection wrapped as ParameterSet.
 */
namespace App.Imaging
{
	public interface IParameter
	{
		string Title
		{
			get;
		}

		string Value
		{
			get;
		}
	}

	public interface IObjectParameter
	{
		string Title
		{
			get;
		}

		ParameterSet Value
		{
			get;
		}
	}

	public interface IDelegateParameter
	{
		string Title
		{
			get;
		}

		CollectionWrapper<IValueStore, ParameterSet> Value
		{
			get;
		}
	}
}
