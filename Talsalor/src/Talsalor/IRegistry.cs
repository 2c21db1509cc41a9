/*
 * Contract for modules that add their registrations to an Autofac container builder.
 */
using Autofac;

namespace Talsalor
{
    public interface IRegistry
    {
        void Register(ContainerBuilder builder);
    }
}
