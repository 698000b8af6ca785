/*
 * Stateless batch runner exposed as one shared static instance.
 */
namespace App.Imaging;
public class NullProcessor : IBatchRunner
{
	public NullProcessor () {}
	static NullProcessor instance = new NullProcessor  ();
	public static IBatchRunner Instance
	{
		get {
			return instance;
		}
	}

}
