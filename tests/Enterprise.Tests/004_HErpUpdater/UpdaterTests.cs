/*
 * Checks the updater's version comparison and its unpacking step against scratch folders. The
 * first test rebuilds the comparison as a lambda over HUtil.ReadVersionFile for an update folder
 * and an installed folder, rewriting the installed Version.INI between checks. The second writes a
 * zip archive with SharpCompress and unpacks it with RarArchive.WriteToDirectory into an app
 * folder that already holds one of its files.
 */
using System;
using System.IO;
using System.Text;
using LanvoLor;
using NUnrar.Archive;
using NUnrar.Common;
using SharpCompress.Common;
using SharpCompress.Writers;
using Xunit;

namespace Enterprise.Tests.Updater
{
    /// <summary>
    /// The updater's (004) steps that run without WPF: its version check (MainWindow.ValidateVersion reads both
    /// Version.INI files through HUtil.ReadVersionFile and compares them as decimals) and its unpacking of the
    /// .updt archive over the program folder (MainWindow.ExtractFiles).
    /// </summary>
    public class UpdaterTests
    {
        static string Scratch()
        {
            string dir = Path.Combine(Path.GetTempPath(), "updater-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void Update_runs_only_when_its_version_is_higher_than_the_installed_one()
        {
            string update = Scratch(), installed = Scratch();
            HUtil Util = new HUtil();
            // Both version strings are converted to decimal, so 1.3 > 1.2 is true and equal
            // versions give false.
            Func<bool> newer = () => Convert.ToDecimal(Util.ReadVersionFile(update + "\\").Version) > Convert.ToDecimal(Util.ReadVersionFile(installed + "\\").Version);
            File.WriteAllText(Path.Combine(update, "Version.INI"), "Version=1.3\r\nReleaseDate=01/04/2024\r\nUpdateUrl=http://127.0.0.1/\r\n");
            Assert.True(newer()); // nothing installed reads as 0.0
            // An upper-case key with spaces around the equals sign still reads as 1.2.
            File.WriteAllText(Path.Combine(installed, "Version.INI"), "VERSION = 1.2\r\n");
            Assert.True(newer());
            // Equal versions mean no update runs.
            File.WriteAllText(Path.Combine(installed, "Version.INI"), "VERSION=1.3\r\n");
            Assert.False(newer());
        }

        [Fact]
        public void Update_file_unpacks_over_the_program_folder()
        {
            string dir = Scratch(), app = Path.Combine(dir, "app"), updt = Path.Combine(dir, "Patch.updt");
            Directory.CreateDirectory(app);
            File.WriteAllText(Path.Combine(app, "DbUpdate.Sql"), "old");
            using (Stream file = File.Create(updt))
            using (IWriter writer = WriterFactory.Open(file, ArchiveType.Zip, new WriterOptions(CompressionType.Deflate)))
            {
                // The new DbUpdate.Sql replaces the content "old", and New.dll sits under lib/
                // inside the archive.
                writer.Write("DbUpdate.Sql", new MemoryStream(Encoding.ASCII.GetBytes("ALTER TABLE mCompany ADD X INT\r\nGO\r\n")), null);
                writer.Write("lib/New.dll", new MemoryStream(new byte[] { 77, 90 }), null);
            }

            // Overwrite lets the archived DbUpdate.Sql replace the existing file.
            RarArchive.WriteToDirectory(updt, app + "\\", ExtractOptions.Overwrite);

            Assert.StartsWith("ALTER TABLE", File.ReadAllText(Path.Combine(app, "DbUpdate.Sql")));
            // New.dll is expected at the app folder root rather than under lib, so entries are
            // extracted without their folder paths.
            Assert.Equal(2, new FileInfo(Path.Combine(app, "New.dll")).Length);
            // Removes the whole scratch tree, including the app folder and the archive.
            Directory.Delete(dir, true);
        }
    }
}
