/*
 * Gives each test its own running stub backend, a private copy of the sample data and a container
 * built against them, then removes it all on dispose. The constructor's order matters: the data is
 * copied before the backend serves it, the three service settings and the identity file path are
 * set as process-wide environment variables before the identity control is reset and signed in,
 * and the container is built last. Because those settings are process-wide, the assembly disables
 * test parallelization. LogSink swaps the global logger so a test can read what was logged.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using BackendStub;
using Microsoft.Extensions.DependencyInjection;
using Serilog;
using Serilog.Core;
using Serilog.Events;
using ValreDex.Bootstrap.Extensions;
using ValreDex.Data.Abstractions.Defaults;
using ValreDex.Security.Configurations;
using ValreDex.Security.Providers;
using Xunit;
using Zentato.IdentityClient;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ValreDex.Tests
{
    /// <summary>
    /// The stub backend on a free 127.0.0.1 port with a copy of the sample data, the three service
    /// settings pointed at it, the identity stand-in signed in, and the program's container.
    /// </summary>
    public sealed class TestEnvironment : IDisposable
    {
        /// <summary>
        /// A JSON identity with three account IDs, where the default account 102 is one of them.
        /// </summary>
        public const string DefaultIdentity = "{\"UserID\":\"u-1\",\"CurrentUser\":\"Ana Teste\",\"IsInternalUser\":true,\"AccountIDs\":[101,102,103],\"DefaultAccountID\":102,\"AccessToken\":\"token-ana\"}";

        public Backend Backend { get; }
        public string DataFolder { get; }
        /// <summary>A relative folder for downloads, removed on dispose.</summary>
        public string WorkFolder { get; }
        public IServiceProvider Services { get; }

        /// <summary>
        /// With start false the backend is created but never started, so calls to it fail.
        /// </summary>
        public TestEnvironment(string identity = DefaultIdentity, bool start = true)
        {
            // The first 8 hex digits of a new GUID make the folder names distinct between tests.
            var id = Guid.NewGuid().ToString("N").Substring(0, 8);
            DataFolder = Path.Combine(Path.GetTempPath(), "valredex-data-" + id);
            CopyFolder(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data"), DataFolder);
            // Relative, so it is resolved against the current directory when created and again
            // when deleted on dispose.
            WorkFolder = "work-" + id;

            // Port 0 lets the OS pick a free loopback port, which is read back and released so the
            // backend can bind to it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Backend = new Backend(port, DataFolder);
            if (start)
            {
                Backend.Start();
            }

            // Each of the three service URIs is pointed at the same stub base address.
            foreach (var setting in new[] { nameof(ValreDexInternalDefaults.AccountsApiServiceUri), nameof(ValreDexInternalDefaults.ZentatoApiServiceUri), nameof(ValreDexInternalDefaults.UpdateFunctionServiceUri) })
            {
                Environment.SetEnvironmentVariable(setting, Backend.BaseUri);
            }

            // The identity is written inside the data copy, so dispose deletes it with that
            // folder.
            var identityFile = Path.Combine(DataFolder, "identity.json");
            File.WriteAllText(identityFile, identity);
            Environment.SetEnvironmentVariable(ZentatoIdentityControl.IdentityFileSetting, identityFile);
            IdentityProvider.ResetControl();
            SecurityInternalDefaults.InitializeSecurityProperties(9, "test-client", null);
            IdentityProvider.GetIdentityControl().SignIn();

            Services = new ServiceCollection().ConfigureDependencies().BuildServiceProvider();
        }

        public T Get<T>() => Services.GetRequiredService<T>();

        /// <summary>Polls until the condition holds, failing after the time limit.</summary>
        public static void WaitFor(Func<bool> condition, int seconds = 60)
        {
            var limit = DateTime.UtcNow.AddSeconds(seconds);
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < limit, "timed out waiting");
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Keeps each file's path relative to source, so "data/updates/x" lands at
        /// "destination/updates/x"; File.Copy does not overwrite, which is fine here because the
        /// destination is new.
        /// </summary>
        private static void CopyFolder(string source, string destination)
        {
            foreach (var file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                var target = Path.Combine(destination, file.Substring(source.Length).TrimStart(Path.DirectorySeparatorChar));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
        }

        /// <summary>
        /// Stops the backend before deleting the folders it serves from, and deletes both folders
        /// recursively.
        /// </summary>
        public void Dispose()
        {
            Backend.Dispose();
            (Services as IDisposable)?.Dispose();
            foreach (var folder in new[] { DataFolder, WorkFolder })
            {
                if (Directory.Exists(folder))
                {
                    Directory.Delete(folder, true);
                }
            }
        }
    }

    /// <summary>Takes the place of the program's log sink and keeps what is written.</summary>
    public sealed class LogSink : ILogEventSink
    {
        /// <summary>
        /// A concurrent queue, because log events may be emitted from threads other than the
        /// test's.
        /// </summary>
        public ConcurrentQueue<LogEvent> Events { get; } = new ConcurrentQueue<LogEvent>();

        public void Emit(LogEvent logEvent) => Events.Enqueue(logEvent);

        /// <summary>
        /// Replaces the global Log.Logger, so every later write in the process goes only to the
        /// returned sink.
        /// </summary>
        public static LogSink Capture()
        {
            var sink = new LogSink();
            Log.Logger = new LoggerConfiguration().WriteTo.Sink(sink).CreateLogger();
            return sink;
        }
    }
}
