/*
 * Finds each concrete class in the assembly that defines T and implements T as an interface. It
 * then creates one instance of each class through its public parameterless constructor. Classes in
 * other assemblies are not searched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Linq.Expressions;

namespace Talneren.Tools.Service
{
    public class SearcherService : ISearcherService
    {
        public T[] GetClasses<T>()
        {
            List<T> listResultInstance = new List<T>();

            var typeClasses = GetTypeClasses<T>();
            foreach (var t in typeClasses)
            {
                TypeInfo[] interfaces = t.ImplementedInterfaces.Select(i => i.GetTypeInfo()).ToArray();
                // Only interfaces appear here, so a class type T never matches and yields an empty
                // array.
                var matchingInterfaces = interfaces.Where(i => i.AsType() == typeof(T));
                foreach (var item in matchingInterfaces)
                {
                    // A matching class needs a public parameterless constructor; otherwise
                    // constructor is null and Invoke throws.
                    var constructor = t.AsType().GetConstructor(Type.EmptyTypes);
                    var instance = constructor.Invoke(null);

                    listResultInstance.Add((T)instance);
                }

            }

            return listResultInstance.ToArray();
        }

        private TypeInfo[] GetTypeClasses<T>()
        {
            return Assembly.GetAssembly(typeof(T)).GetTypes().Select(t => t.GetTypeInfo()).Where(t => t.IsClass && !t.IsAbstract).ToArray();
        }

    }
}
