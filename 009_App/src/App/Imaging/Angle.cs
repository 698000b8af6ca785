/*
 * Holds an angle in radians and converts it to degrees on each read. Sine and cosine are computed
 * the first time they are asked for, and each result is cached in a nullable field.
 */
using System;

namespace App.Imaging;

public struct Angle
{
	public const double DegreesToRadians = 0.017453292519943295;

	public const double RadiansToDegrees = 57.29577951308232;

	private double radians;

	private double? sin;

	private double? cos;

	public static Angle Zero => new Angle(0.0);

	public double Radians => radians;

	public double Degrees => radians * 57.29577951308232;

	public double Sin
	{
		get
		{
			if (!sin.HasValue)
			{
				sin = Math.Sin(radians);
			}
			return sin.Value;
		}
	}

	public double Cos
	{
		get
		{
			if (!cos.HasValue)
			{
				cos = Math.Cos(radians);
			}
			return cos.Value;
		}
	}

	public Angle(double radians)
	{
		this.radians = radians;
		// A null value marks the sine or cosine as not yet computed.
		sin = null;
		cos = null;
	}
}
