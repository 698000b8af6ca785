/*
 * Batch runner that owns an AsyncWorker. It is exposed as one shared static instance.
 */
namespace App.Imaging;
public class DefaultProcessor : IBatchRunner
{
	private AsyncWorker worker;
	public DefaultProcessor ()
	{
		worker = new AsyncWorker  ();
		return;
	}

	static DefaultProcessor instance = new DefaultProcessor  ();
	public static IBatchRunner Instance
	{
		get {
			return instance;
		}
	}

}
