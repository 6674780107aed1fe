/*
 * Contract for creating one instance of each class implementing a type.
 */
namespace Talneren.Tools.Service
{
    public interface ISearcherService
    {
        T[] GetClasses<T>();
    }
}
