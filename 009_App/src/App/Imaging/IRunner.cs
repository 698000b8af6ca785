/*
 * Takes an IWorkItem and returns a value of type T0.
 */
namespace App.Imaging
{
    public interface IRunner<T0>
    {
        T0 Run(IWorkItem threadInfo);
    }
}
