/*
 * Holds a single integer constant, None, equal to zero.
 */
namespace App.Imaging;

public class DefaultValues
{
	public const int None = 0;
}
