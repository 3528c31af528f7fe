/*
 * Tests the update check against the stub backend and the handling that follows it. The backend is
 * given a fake version 2.0.0 under its updates folder. Each test checks one part: which versions
 * get the newer version offered, how a failing service is reported and logged, and how a
 * downloaded update is extracted and turned into a command file before the executor is started.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Xml.Linq;
using ValreDex.Application.Abstractions.Services;
using ValreDex.Application.Exceptions;
using ValreDex.Application.Exceptions.Errors;
using ValreDex.Data.Abstractions.Repositories;
using ValreDex.Infraestructure.Managers;
using Xunit;

namespace ValreDex.Tests
{
    /// <summary>The update check the start makes, and the hand-over to the command executor.</summary>
    public class UpdateTests
    {
        /// <summary>
        /// Adds version 2.0.0 with a config file and a pt-BR resource file that holds its own
        /// version text, so the extracted copy can be checked later.
        /// </summary>
        private static TestEnvironment WithNewerVersion(bool start = true)
        {
            var env = new TestEnvironment(start: start);
            var folder = Path.Combine(env.DataFolder, "updates", "2.0.0");
            Directory.CreateDirectory(Path.Combine(folder, "pt-BR"));
            File.WriteAllText(Path.Combine(folder, "ValreDex.exe.config"), "<configuration />");
            File.WriteAllText(Path.Combine(folder, "pt-BR", "ValreDex.resources.txt"), "2.0.0");
            return env;
        }

        [Fact]
        public async Task An_older_version_is_offered_the_newest_and_the_newest_none()
        {
            using var env = WithNewerVersion();
            var updates = env.Get<IUpdatesRepository>();

            var update = await AutoUpdateManager.CheckNewVersionAsync(updates, "1.0.0.0");
            Assert.True(update.HasNewVersion);
            using (var http = new HttpClient())
            {
                Assert.True((await http.GetAsync(update.FileUri)).IsSuccessStatusCode);
            }

            Assert.False((await AutoUpdateManager.CheckNewVersionAsync(updates, "2.0.0.0")).HasNewVersion);
        }

        [Fact]
        public async Task A_failing_update_service_is_logged_as_an_update_error_and_the_start_goes_on()
        {
            // The backend is never started, so the repository's request fails.
            using var env = WithNewerVersion(start: false);
            var sink = LogSink.Capture();

            var error = await Assert.ThrowsAsync<CustomException<UpdateErrors>>(() => AutoUpdateManager.CheckNewVersionAsync(env.Get<IUpdatesRepository>(), "1.0.0.0"));
            Assert.Equal(UpdateErrors.ErrorGettingUpdate, error.ErrorCode);

            // The start-up path must swallow the same error and only log it, so this call returns
            // normally.
            await AutoUpdateManager.UpdateAtStartAsync(env.Get<IUpdatesRepository>(), env.Get<ILogServices>(), new string[0]);
            Assert.Contains(sink.Events, e => e.Exception is CustomException<UpdateErrors>);
        }

        [Fact]
        public async Task The_update_is_exploded_and_its_commands_written_before_the_executor_is_called()
        {
            using var env = WithNewerVersion();
            var update = await AutoUpdateManager.CheckNewVersionAsync(env.Get<IUpdatesRepository>(), "1.0.0.0");
            // Started from another folder, the executor is looked for beside the program (moved
            // away here, so that it isn't run).
            var programFolder = Environment.CurrentDirectory;
            var executor = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SymeZa.ExecutorDeComandos.exe");
            // Leaving the program folder shows that the executor path comes from the base
            // directory and not from the current directory.
            Environment.CurrentDirectory = Directory.CreateDirectory(Path.Combine(env.DataFolder, "elsewhere")).FullName;
            File.Move(executor, executor + ".away");
            try
            {
                // The exception message must be the full executor path beside the program.
                Assert.Equal(executor, Assert.Throws<FileNotFoundException>(() => AutoUpdateManager.UpdateDownloader(update.FileUri, new[] { "--start" })).Message);
            }
            finally
            {
                File.Move(executor + ".away", executor);
                Environment.CurrentDirectory = programFolder;
            }

            var updateFolder = Path.Combine(Path.GetTempPath(), "ValreDex");
            Assert.Equal("2.0.0", File.ReadAllText(Path.Combine(updateFolder, "pt-BR", "ValreDex.resources.txt")));
            // The command file is written to the temp folder next to the extracted update.
            var commands = XElement.Load(Path.Combine(Path.GetTempPath(), "ValreDex.comandos")).Elements("comando").ToList();
            // Single throws unless exactly one parametro has the given id, so a missing or
            // repeated parameter fails the test.
            string Value(XElement command, string id) => command.Elements("parametro").Single(p => (string)p.Attribute("id") == id).Attribute("valor").Value;

            // Two copy commands (one for each update file), then starting the program, then
            // deleting the extracted folder.
            Assert.Equal(new[] { "copiar", "copiar", "executarArquivo", "deletar" }, commands.Select(c => (string)c.Attribute("id")));
            Assert.Contains(commands.Take(2), c => Value(c, "destino").EndsWith("ValreDex.exe.config"));
            Assert.Contains(commands.Take(2), c => Value(c, "destino").EndsWith(Path.Combine("pt-BR", "ValreDex.resources.txt")));
            Assert.Equal("ValreDex.exe", Path.GetFileName(Value(commands[2], "arquivo")));
            // Each argument is quoted and followed by a space.
            Assert.Equal("\"--start\" ", Value(commands[2], "parametros"));
            Assert.Equal(updateFolder, Value(commands[3], "destino"));
        }
    }
}
