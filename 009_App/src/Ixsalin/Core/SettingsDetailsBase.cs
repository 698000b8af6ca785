/*
 * Adds nothing to ObservableBase; AdvancedSettingsDetails derives from it.
 */
using App.Imaging;

namespace Ixsalin.Core;

public class SettingsDetailsBase<IDetails> : ObservableBase<IDetails>
{
	public SettingsDetailsBase()
	{
	}
}
