/*
 * Runner factory exposed as one shared static instance.
 */
namespace App.Imaging;
public class DefaultMonitor : IRunnerFactory
{
	public DefaultMonitor () {}
	static DefaultMonitor instance = new DefaultMonitor  ();
	public static IRunnerFactory Instance
	{
		get {
			return instance;
		}
	}

}
