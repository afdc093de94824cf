/*
 * Field initializers record the current directory and XDG_DATA_HOME before the constructor changes
 * them. Dispose puts both back.
 */
using System;
using System.IO;
using Xunit;

namespace CymeTix.Tests
{
    /// <summary>
    /// Runs a test in a new empty working directory, with LocalApplicationData pointed at a folder
    /// of its own; the tests that use it run one at a time.
    /// </summary>
    public sealed class TempWorkingDirectory : IDisposable
    {
        private readonly string previousDirectory = Directory.GetCurrentDirectory();
        /// <summary>
        /// On Unix, .NET takes LocalApplicationData from XDG_DATA_HOME, so setting it redirects
        /// where the code under test looks.
        /// </summary>
        private readonly string previousDataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");

        public string Path { get; } = Directory.CreateTempSubdirectory("lanvadex-").FullName;
        public string LocalAppData => System.IO.Path.Combine(Path, "localappdata");

        public TempWorkingDirectory()
        {
            Directory.CreateDirectory(LocalAppData);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", LocalAppData);
            Directory.SetCurrentDirectory(Path);
        }

        public string Write(string relativePath, string content)
        {
            var fullPath = System.IO.Path.Combine(Path, relativePath);
            // Parent folders are created first, so a nested path such as
            // xplane/profiles/GNS430/install.json can be written in one call.
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(fullPath));
            File.WriteAllText(fullPath, content);
            return fullPath;
        }

        public void Dispose()
        {
            // The working directory leaves the folder before the folder is deleted. Restoring a
            // null XDG_DATA_HOME removes the variable.
            Directory.SetCurrentDirectory(previousDirectory);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", previousDataHome);
            Directory.Delete(Path, true);
        }
    }

    /// <summary>
    /// Tests in this collection run one after another and never alongside another collection,
    /// because the working directory and environment belong to the whole process.
    /// </summary>
    [CollectionDefinition(Name, DisableParallelization = true)]
    public class WorkingDirectoryCollection
    {
        public const string Name = "working directory";
    }
}
