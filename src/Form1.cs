/*
 * Copies a ZIP embedded in the program into the chosen folder and unpacks it entry by entry,
 * growing a green panel as a progress bar. It then adds a desktop shortcut to the unpacked
 * program, starts that program, and closes itself three seconds later. The install path label is
 * shared state: the folder picker writes it, and the install handler reads it. Extraction must
 * finish before the shortcut and launch steps, because both depend on the unpacked executable.
 */
using System.IO.Compression;

namespace BizFlowAI_Installer
{
    public partial class Form1: Form
    {
        public static class ShortcutCreator
        {
            /// <summary>
            /// Builds the .lnk path on the user's desktop and writes a small PowerShell script that
            /// saves the shortcut through the WScript.Shell COM object. It sets the shortcut's
            /// working directory to the target's folder, runs the script hidden, and deletes the
            /// script afterwards.
            /// </summary>
            public static void CreateDesktopShortcut(string shortcutName, string targetPath)
            {
                string shortcutLocation = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory),
                    shortcutName + ".lnk"
                );

                // PowerShell script to create the shortcut
                string psScript = $@"
$WshShell = New-Object -ComObject WScript.Shell
$Shortcut = $WshShell.CreateShortcut('{EscapeForPowerShell(shortcutLocation)}')
$Shortcut.TargetPath = '{EscapeForPowerShell(targetPath)}'
$Shortcut.WorkingDirectory = '{EscapeForPowerShell(Path.GetDirectoryName(targetPath))}'
$Shortcut.Save()
";

                // Write script to a temp file
                string tempScript = Path.Combine(Path.GetTempPath(), "create_shortcut.ps1");
                // The script always has the same name in the temp folder, so any earlier copy is
                // overwritten.
                File.WriteAllText(tempScript, psScript);

                // Run the PowerShell script
                var psi = new System.Diagnostics.ProcessStartInfo
                {
                    FileName = "powershell",
                    Arguments = $"-ExecutionPolicy Bypass -File \"{tempScript}\"",
                    CreateNoWindow = true,
                    UseShellExecute = false
                };

                // Waiting for PowerShell to exit keeps the script on disk until it has run; if
                // Start returns null, the wait is skipped and the delete follows at once.
                System.Diagnostics.Process.Start(psi)?.WaitForExit();

                // Cleanup
                File.Delete(tempScript);
            }

            // Single quotes are doubled so a value stays inside its single-quoted PowerShell string
            private static string? EscapeForPowerShell(string? value)
            {
                return value?.Replace("'", "''");
            }
        }

        /// <summary>
        /// A missing archive is reported in a message box and the method returns without throwing,
        /// so the caller goes on to its own check for the executable.
        /// </summary>
        private async Task ExtractZipWithProgress(string zipFile, string targetDir)
        {
            if (!File.Exists(zipFile))
            {
                MessageBox.Show("ZIP not found at: " + zipFile);
                return;
            }

            using var archive = ZipFile.OpenRead(zipFile);
            int total = archive.Entries.Count;
            int current = 0;

            foreach (var entry in archive.Entries)
            {
                lblProgress.Text = "Extracting: " + entry.FullName;
                lblProgress.Refresh();

                string destinationPath = Path.Combine(targetDir, entry.FullName);

                // Ensure directories exist
                if (entry.FullName.EndsWith("/"))
                {
                    // Entries whose name ends with a slash are directory records, so they get a
                    // folder and no data is copied.
                    Directory.CreateDirectory(destinationPath);
                }
                else
                {
                    // Parent folders are created first because a file entry can appear without its
                    // own directory record.
                    Directory.CreateDirectory(Path.GetDirectoryName(destinationPath));
                    using var entryStream = entry.Open();
                    // FileMode.Create overwrites files left from an earlier install.
                    using var fileStream = new FileStream(destinationPath, FileMode.Create);
                    await entryStream.CopyToAsync(fileStream);
                }

                current++;
                UpdateProgressPanel(current, total);
            }

            lblProgress.Text = "Extraction complete";
        }

        /// <summary>
        /// Scales the front panel's width to the fraction of entries done. With 12 entries, 3 done
        /// gives 0.25, and 473 * 0.25 = 118.25 truncates to 118 pixels; 12 of 12 gives the full
        /// 473. An empty archive leaves the panel unchanged.
        /// </summary>
        void UpdateProgressPanel(int current, int total)
        {
            if (total == 0) return; // avoid divide-by-zero

            double percentage = (double)current / total; // 0.0 to 1.0
            int maxWidth = 473;
            int newWidth = (int)(maxWidth * percentage);

            // Adjust width
            panelProgressFront.Width = newWidth;
            // Refresh paints the panel at once instead of waiting for the message loop to get to
            // it.
            panelProgressFront.Refresh();
        }

        private async void btnInstall_Click(object sender, EventArgs e)
        {
            // 1. Choose installation directory
            string targetDir = txtInstallPath.Text;
            // A blank label falls back to a BizFlowAI folder under Program Files, and the folder
            // is created either way.
            if (string.IsNullOrWhiteSpace(targetDir))
            {
                targetDir = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "BizFlowAI");
            }
            Directory.CreateDirectory(targetDir);

            // 2. Extract embedded ZIP
            string zipFileName = Path.Combine(targetDir, "BizFlowAI.zip");
            // The resource name is the installer's namespace followed by the file name; a null
            // stream means nothing was embedded under that exact name.
            using (Stream? resource = System.Reflection.Assembly.GetExecutingAssembly()
                                   .GetManifestResourceStream("BizFlowAI_Installer.BizFlowAI.zip"))
            {
                if (resource == null)
                {
                    MessageBox.Show("Embedded ZIP not found in EXE. Resource name is wrong.");
                    return;
                }

                // The archive is written into the target folder itself, next to the files unpacked
                // from it.
                using (FileStream fileStream = new FileStream(zipFileName, FileMode.Create))
                {
                    resource.CopyTo(fileStream);
                }
            }

            // 3. Extract ZIP to target folder
            // The button stays disabled from here on, so a second click can't rewrite the archive
            // while it is being read; it comes back only when the application is not found.
            btnInstall.Enabled = false;
            await ExtractZipWithProgress(zipFileName, targetDir);

            // 4. Launch the main EXE
            string exePath = Path.Combine(targetDir, "Release/bizflow_ai.exe");
            // The executable is expected in a Release folder inside the archive.
            if (!File.Exists(exePath))
            {
                MessageBox.Show("Could not find the application to launch: " + exePath);
                btnInstall.Enabled = true;
                return;
            }
            
            // 5. Create desktop shortcut
            ShortcutCreator.CreateDesktopShortcut("BizFlowAI", exePath);

            // 6. Launch the app
            System.Diagnostics.Process.Start(exePath);

            // 7. Close installer after delay
            var closeTimer = new System.Windows.Forms.Timer();
            // A WinForms timer ticks on the UI thread, so Close can be called directly from the
            // tick; stopping the timer first keeps it from firing a second time.
            closeTimer.Interval = 3000; // 3 seconds
            closeTimer.Tick += (s, args) =>
            {
                closeTimer.Stop();
                this.Close();
            };
            closeTimer.Start();
        }

        private void btnChooseLocation_Click(object sender, EventArgs e)
        {
            using (var folderDialog = new FolderBrowserDialog())
            {
                folderDialog.Description = "Choose installation folder";
                // The current label text seeds the dialog, and Cancel leaves the label as it was.
                folderDialog.SelectedPath = txtInstallPath.Text; // default

                if (folderDialog.ShowDialog() == DialogResult.OK)
                {
                    txtInstallPath.Text = folderDialog.SelectedPath;
                }
            }
        }

        public Form1()
        {
            InitializeComponent();
        }
    }
}
