/*
 * Declares read-only star catalogue details, and an extension that tests a name against the star
 * and produces an identification string.
 */
namespace App.Imaging
{
	public interface IStarInfo
	{
		string Name
		{
			get;
		}

		bool IsVariable
		{
			get;
		}

		string Catalogue
		{
			get;
		}

		string Designation
		{
			get;
		}
	}

	public interface IStarIdentifier
		: IStarInfo
	{
		bool Matches(string name);

		string Identify();
	}
}
