/*
 * Runner factory whose static Instance is a shared NullProcessor, not a NullMonitor.
 */
namespace App.Imaging;
public class NullMonitor : IRunnerFactory
{
	public NullMonitor () {}
	static NullProcessor processor = new NullProcessor  ();
	public static IBatchRunner Instance
	{
		get {
			return processor;
		}
	}

}
