/*
 * Drives the conversion form through FormDriver, which builds it with edition flags, runs lambdas
 * on its UI thread with OnUi and reads members by name with Get. The tests cover the starting
 * controls for each edition, browsing a source tree into the file list, when the naming list is
 * enabled, a failing conversion, and stopping a running worker. Several tests share the Root temp
 * folder, which WriteSource fills with sample mail files.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace QuadeRio.Tests
{
    /// <summary>The start, the edition flags and the choices made on the form.</summary>
    public class FormTests
    {
        /// <summary>
        /// Shared by every test that writes a source, so each test rewrites its tree under the same
        /// folder rather than keeping its own.
        /// </summary>
        static readonly string Root = Path.Combine(Path.GetTempPath(), "quaderio-form");

        [Fact]
        public void StartsAsProgramDoesWithFormatAndNamingLists()
        {
            using (var driver = new FormDriver())
            {
                Assert.Equal(4, (int)driver.OnUi(() => driver.Get<ComboBox>("RadMainCategories").Items.Count));
                Assert.Equal(11, (int)driver.OnUi(() => driver.Get<ComboBox>("RadSubSets").Items.Count));
                Assert.False((bool)driver.OnUi(() => driver.Get<Button>("btnStop").Visible));
                Assert.True((bool)driver.OnUi(() => driver.Get<PictureBox>("btnConvert").Enabled));
            }
        }

        [Fact]
        public void FullEditionKeepsAllFormatsShowsStopAndWaitsForSource()
        {
            using (var driver = new FormDriver(professional: true, demo: false))
            {
                Assert.Equal(12, (int)driver.OnUi(() => driver.Get<ComboBox>("RadMainCategories").Items.Count));
                Assert.True((bool)driver.OnUi(() => driver.Get<Button>("btnStop").Visible));
                Assert.False((bool)driver.OnUi(() => driver.Get<PictureBox>("btnConvert").Enabled));
                driver.BrowseSource(FormDriver.WriteSource(Root));
                Assert.True((bool)driver.OnUi(() => driver.Get<PictureBox>("btnConvert").Enabled));
            }
        }

        [Fact]
        public void BrowseSourceListsMboxAndEmlFilesOfEverySubfolder()
        {
            using (var driver = new FormDriver())
            {
                string source = FormDriver.WriteSource(Root);
                driver.BrowseSource(source);
                string[] files = driver.Form.srcMboxFiles.Cast<string>().OrderBy(f => f).ToArray();
                // The form stores paths with backslashes, so the expected values are built the
                // same way, e.g. "/tmp/quaderio-form" becomes "\tmp\quaderio-form".
                string windows = source.Replace('/', '\\');
                Assert.Equal(windows, driver.Form.strSourceDirectory);
                // The list is sorted first, so the order in which files were found does not
                // matter; Work is found inside the Sub.sbd subfolder.
                Assert.Equal(new[] { windows + "\\Inbox", windows + "\\Single.eml", windows + "\\Sub.sbd\\Work" }, files);
                Assert.Equal(3, (int)driver.OnUi(() => driver.Get<DataGridView>("dgvFiles").Rows.Count));
            }
        }

        [Fact]
        public void NamingIsOfferedOnlyForFormatsWithOneFilePerMessage()
        {
            using (var driver = new FormDriver(professional: true))
            {
                var formats = driver.Get<ComboBox>("RadMainCategories");
                var naming = driver.Get<ComboBox>("RadSubSets");
                // Formats 0, 1 and 5 must disable the naming list, while format 3 enables it.
                foreach (int format in new[] { 0, 1, 5 })
                    Assert.False((bool)driver.OnUi(() => { formats.SelectedIndex = format; return naming.Enabled; }));
                Assert.True((bool)driver.OnUi(() => { formats.SelectedIndex = 3; return naming.Enabled; }));
                driver.OnUi(() => naming.SelectedIndex = 10);
                // The naming choice is copied into the form's indexdatefolder field.
                Assert.Equal(10, driver.Get<int>("indexdatefolder"));
            }
        }

        [Fact]
        public void ConvertWithNoSourceEndsInTheCodesMessageAndGivesTheControlsBack()
        {
            using (var driver = new FormDriver())
            {
                // The "none" folder is never written, and the run is expected to report a null
                // reference message.
                driver.Convert(Path.Combine(Root, "none"), 3);
                Assert.Contains(driver.Messages, m => m.Contains("Object reference"));
                // Even after the failure, both Convert and the format list must be usable again.
                Assert.True((bool)driver.OnUi(() => driver.Get<PictureBox>("btnConvert").Enabled && driver.Get<ComboBox>("RadMainCategories").Enabled));
            }
        }

        [Fact]
        public void StopEndsTheRunBeforeTheNextFile()
        {
            using (var driver = new FormDriver(professional: true, demo: false))
            {
                driver.BrowseSource(FormDriver.WriteSource(Root));
                string target = Path.Combine(Root, "stopped");
                driver.OnUi(() =>
                {
                    driver.Get<TextBox>("txtTargetPath").Text = target.Replace('/', '\\');
                    driver.Get<ComboBox>("RadMainCategories").SelectedIndex = 3;
                    return null;
                });
                // The first file becomes a pipe, so the worker waits in its probe until Stop has landed.
                string first = driver.Form.srcMboxFiles[0].ToString().Replace('\\', '/');
                File.Delete(first);
                // Reading a named pipe blocks until some process opens it for writing, which holds
                // the worker on this file.
                System.Diagnostics.Process.Start("mkfifo", "\"" + first + "\"").WaitForExit();
                driver.Click("btnConvert_Click", "btnStop_Click");
                // Opening the pipe for writing and closing it at once gives the blocked reader end
                // of file, so the worker can continue.
                System.Diagnostics.Process.Start("sh", "-c \": > '" + first + "'\"").WaitForExit();
                driver.Get<System.Threading.Thread>("thMain").Join(60000);
                Assert.Contains(driver.Messages, m => m.StartsWith("Migration Stopped"));
                // No .eml file in the target shows that Stop ended the run before any message was
                // written.
                Assert.Empty(Directory.GetFiles(target, "*.eml", SearchOption.AllDirectories));
            }
        }
    }
}
