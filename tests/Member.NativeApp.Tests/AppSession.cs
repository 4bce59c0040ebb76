using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using FormsTextPlatform;
using Member.NativeApp.Droid;
using MemberApi;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Plugin.Connectivity;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Member.NativeApp.Tests
{
    /// <summary>
    /// One run of the app as a person uses it: the member server on a free loopback port with its
    /// own copy of the data, and the app started through 003's start code on the text platform.
    /// </summary>
    public sealed class AppSession : IDisposable
    {
        private readonly WebApplication server;

        // The device reports the start program's version, as the installed app would (the entry
        // assembly here is the test host), and keeps its preferences in this run's own file.
        [ModuleInitializer]
        internal static void Device()
        {
            Environment.SetEnvironmentVariable("MEMBERAPP_VERSION",
                typeof(Program).Assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>().InformationalVersion.Split('+')[0]);
            Environment.SetEnvironmentVariable("MEMBERAPP_PREFERENCES", Path.Combine(Path.GetTempPath(), "memberapp-preferences-" + Guid.NewGuid().ToString("N")));
        }

        public AppSession(Action<string> changeData = null, bool online = true)
        {
            DataDir = Path.Combine(Path.GetTempPath(), "memberapp-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataDir);
            foreach (var file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "data")))
                File.Copy(file, Path.Combine(DataDir, Path.GetFileName(file)));
            changeData?.Invoke(DataDir);

            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            server = MemberApiHost.Build(new[] { "--urls", Url }, DataDir);
            server.StartAsync().Wait();
            Store = server.Services.GetRequiredService<Store>();

            CrossConnectivity.SetConnected(online);
            Program.Start(Url);
        }

        public string Url { get; }

        public string DataDir { get; }

        public Store Store { get; }

        public string Screen => TextPlatform.Screen();

        public string Do(string command) => TextPlatform.Execute(command);

        /// <summary>The app quit and started again on the same device, against the same server.</summary>
        public string Restart()
        {
            Program.Start(Url);
            return Screen;
        }

        public string SignIn(string user, string password)
        {
            Do("type Username " + user);
            Do("type Password " + password);
            return Do("tap loginPage.signInButton");
        }

        public static void Edit(string dataDir, string file, string from, string to)
        {
            var path = Path.Combine(dataDir, file);
            var text = File.ReadAllText(path);
            Assert.Contains(from, text);
            File.WriteAllText(path, text.Replace(from, to));
        }

        public void Dispose()
        {
            server.StopAsync().Wait();
            server.DisposeAsync().AsTask().Wait();
            Directory.Delete(DataDir, true);
        }
    }
}
