/*
 * Supplies an Updated event to every class that derives from it.
 */
using System;

namespace App.Imaging;

public partial class UpdateNotifier : IUpdatable
{
	public event EventHandler Updated;

	public UpdateNotifier()
	{
	}
}
