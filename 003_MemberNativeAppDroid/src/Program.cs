using System;
using Autofac;
using FormsTextPlatform;
using Member.NativeApp.Constants;
using Member.NativeApp.Content;
using Member.NativeApp.RestClient;
using Member.NativeApp.Services;

namespace Member.NativeApp.Droid
{
    /// <summary>
    /// The app's start here, in place of MainActivity: the text platform stands in for the
    /// Android host. The server address is the first argument or MEMBERAPP_SERVER; the DMZ
    /// server is MEMBERAPP_DMZ_SERVER, by default the same.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            Start(args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("MEMBERAPP_SERVER"));
            TextPlatform.RunLoop(Console.In, Console.Out, Console.IsInputRedirected);
        }

        public static void Start(string serverHost)
        {
            TextPlatform.Init();
            App.ServerHost = serverHost;
            UrlConstants.DmzHost = Environment.GetEnvironmentVariable("MEMBERAPP_DMZ_SERVER") ?? serverHost;
            IoCBuilder.Configure();
            TextPlatform.UserInteraction -= ExtendSession;
            TextPlatform.UserInteraction += ExtendSession;
            ContentProvider.Current.UpdateContent(IoCBuilder.Container.Resolve<IRestClient>(), UrlConstants.Content.SyncWithHost(App.ServerHost)).GetAwaiter().GetResult();
            TextPlatform.Start(() => new App(IoCBuilder.Container));
        }

        private static void ExtendSession()
        {
            if (SessionManager.Instance.IsSessionActive)
            {
                SessionManager.Instance.ExtendSession();
            }
        }
    }
}
