/*
 * Registers the app's services in the MvvmCross container and makes LoadingViewModel the first
 * screen.
 */
using System.Net.Http;
using Acr.Settings;
using Cirrious.CrossCore;
using Cirrious.CrossCore.IoC;
using Cirrious.MvvmCross.ViewModels;
using com.talsalor.http;
using Talsalor.http;
using Talsalor.Services;
using Talsalor.Startup;
using Talsalor.ViewModels;

namespace Talsalor
{
    public class App
        : MvxApplication
    {
        public override void Initialize()
        {
            // Maps each creatable type whose name ends in Service to its interfaces, and builds
            // each one the first time it is resolved.
            CreatableTypes()
                .EndingWith("Service")
                .AsInterfaces()
                .RegisterAsLazySingleton();
            Mvx.RegisterSingleton<IKey>(new Key());
            Mvx.RegisterSingleton<ILoggerService>(new LoggerService(Mvx.Resolve<Cirrious.CrossCore.Platform.IMvxTrace>()));
            // Must come after the IKey and logger registrations, because SdkService resolves IKey
            // here and its HTTP client resolves ILoggerService in its constructor.
            Mvx.RegisterSingleton<ISdkService>(new SdkService(Mvx.Resolve<IKey>(), Mvx.Resolve<ISettings>()));
            RegisterAppStart<LoadingViewModel>();
        }
    }
}
