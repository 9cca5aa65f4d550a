/*
 * A type-keyed service lookup. Its name clashes with System.IServiceProvider, so code importing
 * both namespaces must qualify it.
 */
using System;

namespace EvteTo.Hub.SfdAgent.Deployment
{
    public interface IServiceProvider
    {
        bool GetService<T>(out T service) where T : class;
    }
}
