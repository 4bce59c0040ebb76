/*
 * Builds the Autofac container used by the app: the REST client, token provider, analytics service
 * and App's pages are registered, and Container stays null until Configure runs, which must
 * precede MainActivity.OnCreate.
 */
using Autofac;
using Member.NativeApp.Droid.DependencyServices;
using Member.NativeApp.Models;
using Member.NativeApp.RestClient;
using Member.NativeApp.Services;

namespace Member.NativeApp.Droid
{
    public static class IoCBuilder
    {
        static public IContainer Container { get; set; }

        static public void Configure()
        {
            ContainerBuilder containerBuilder = new ContainerBuilder();
            // SingleInstance shares one JsonClient across every resolve, while the other
            // registrations use Autofac's default of a new instance per dependency.
            containerBuilder.RegisterType<JsonClient>().As<IRestClient>().SingleInstance();
            containerBuilder.RegisterType<TokenProvider>().As<ITokenProvider>();
            containerBuilder.RegisterType<AnalyticsServiceDroid>().As<IAnalyticsService>();
            App.RegisterPages(containerBuilder);

            Container = containerBuilder.Build();
        }
    }
}
