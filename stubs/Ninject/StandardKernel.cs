// Stand-in for Ninject's kernel (the package is not served): only the members the app calls.
// It hands the work on to Autofac and keeps the Ninject behaviour the app relies on: unbound
// concrete classes resolve on their own, IEnumerable<T> is injected, the constructor with the
// most resolvable parameters wins, and disposing the kernel disposes the singletons only.
using System;
using Autofac;
using Autofac.Features.ResolveAnything;
using Ninject.Modules;

namespace Ninject
{
    public interface IKernel : IDisposable
    {
        T Get<T>();
    }

    public class StandardKernel : IKernel
    {
        private readonly IContainer _container;

        public StandardKernel(params INinjectModule[] modules)
        {
            var builder = new ContainerBuilder();
            foreach (var module in modules)
            {
                module.Load();
                foreach (var binding in module.Bindings)
                {
                    binding(builder);
                }
            }

            // Ninject binds any concrete class to itself when nothing else is bound, as a transient.
            builder.RegisterSource(new AnyConcreteTypeNotAlreadyRegisteredSource(t => t != typeof(string))
                .WithRegistrationsAs(r => r.ExternallyOwned()));
            _container = builder.Build();
        }

        public T Get<T>()
        {
            return _container.Resolve<T>();
        }

        public void Dispose()
        {
            _container.Dispose();
        }
    }
}
