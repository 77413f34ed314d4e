/*
 * Base class that gives each xUnit test a fresh run of the host app. The constructor makes a
 * unique temporary folder, points the GAMES_DATA environment variable at it and sets Debug.Quiet
 * before any boot. Boot and BootToHall start HostApp, and Run feeds it text commands. Dispose
 * resets the static Engine and deletes the folder. Parallel test runs are switched off for the
 * assembly because the environment variable and Engine are process-wide.
 */
using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Games.Tests
{
    /// Each test runs the app from the start in its own data folder.
    public abstract class AppTest : IDisposable
    {
        /// <summary>
        /// A new GUID in the name keeps one test's saved data out of the next test's folder.
        /// </summary>
        protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "games-test-" + Guid.NewGuid().ToString("N"));

        protected AppTest()
        {
            Directory.CreateDirectory(DataDir);
            Environment.SetEnvironmentVariable("GAMES_DATA", DataDir);
            Debug.Quiet = true;
        }

        protected void Boot() => HostApp.Boot();

        protected void BootToHall()
        {
            Boot();
            // Five seconds of engine time let the boot reach the Hall scene before the scene-name
            // check.
            Engine.Wait(5);
            Assert.Equal("Hall", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        }

        protected string Run(string commands)
        {
            var output = new StringWriter();
            // Each line of commands is a separate HostApp.Run call, and they all write to one
            // writer, so the result holds every command's output in order.
            foreach (var line in commands.Split('\n')) HostApp.Run(line, output);
            return output.ToString();
        }

        public void Dispose()
        {
            Engine.Reset();
            // Deletion failing with an IOException is ignored, so cleanup alone never fails a
            // test.
            try { Directory.Delete(DataDir, true); } catch (IOException) { }
        }
    }
}
