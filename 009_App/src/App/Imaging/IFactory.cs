/*
 * Generic factory whose Create returns an instance of the reference type T0.
 */
namespace App.Imaging
{
    public interface IFactory<T0> where T0 : class
    {
        T0 Create();
    }

}
