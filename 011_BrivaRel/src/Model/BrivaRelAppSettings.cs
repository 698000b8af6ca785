/*
 * Holds two user flags, ShowStats and Force9MP, each created false; BrivaRelApp passes an instance
 * to AddSaveFile with a settings file name, and the private setters keep the handler objects
 * fixed.
 */
using Ixsalin.Core;

namespace BrivaRel.Model
{
	public interface IIxvaVexAppSettings
	{
		#region Video Format
		
		ISetableSmartHandler<bool> ShowStats{ get; }
		ISetableSmartHandler<bool> Force9MP{ get; }
		#endregion
	}
	
	public class IxvaVexAppSettings : IIxvaVexAppSettings
	{
		public IxvaVexAppSettings()
		{
			ShowStats = new SmartHandler<bool>(false);
			Force9MP = new SmartHandler<bool>(false);
		}
		
		#region IBrivaRelAppSettings implementation
		
		public ISetableSmartHandler<bool> ShowStats{ get; private set; }
		public ISetableSmartHandler<bool> Force9MP{ get; private set; }
		
		#endregion
	}
}
