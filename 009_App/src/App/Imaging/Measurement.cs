/*
 * Immutable wrapper around a single double, read through Value.
 */
namespace App.Imaging;

public struct Measurement
{
	private double value;

	public double Value => value;

	public Measurement(double value)
	{
		this.value = value;
	}
}
