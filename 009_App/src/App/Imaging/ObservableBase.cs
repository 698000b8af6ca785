/*
 * Both the typed NotifyChanged and the IObserver.Notify path pass the value to EventRaiser.bmz and
 * then call sj.
 */
namespace App.Imaging;

public class ObservableBase<T> : UpdateNotifier, IObserver
{
	public ObservableBase()
	{
	}

	public void NotifyChanged(T value)
	{
		EventRaiser.bmz(this, value);
		sj();
	}

	void IObserver.Notify(object value)
	{
		EventRaiser.bmz(this, value);
		sj();
	}
}
