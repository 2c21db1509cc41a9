/*
 * Android-side Autofac registration hook, which adds nothing to the container builder.
 */
using Autofac;
using Android.Runtime;

namespace Talsalor.Droid.Startup
{
    [Preserve(AllMembers = true)]
    public class AndroidRegistry : IRegistry
    {
        public void Register(Autofac.ContainerBuilder builder)
        {
           
        }
    }
}
