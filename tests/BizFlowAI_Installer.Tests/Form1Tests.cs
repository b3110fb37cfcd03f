/*
 * Drives Form1 through reflection on its non-public fields and methods, always on one shared STA
 * thread that runs queued actions one at a time. Each test hands Run a callback; Run builds the
 * form on that thread, calls the callback from Shown, and blocks the test until the window closes,
 * rethrowing any exception caught there. Each test instance gets its own temporary install and
 * desktop folders, and Dispose deletes both. The tests cover layout, the folder dialog, a full
 * install, bar scaling, archive extraction and the shortcut text.
 */
using System.Collections.Concurrent;
using System.IO.Compression;
using System.Reflection;
using BizFlowAI_Installer;

public class Form1Tests : IDisposable
{
    /// <summary>
    /// A GUID in each name keeps one test's folders apart from another's.
    /// </summary>
    readonly string folder = Path.Combine(Path.GetTempPath(), "installer-test-" + Guid.NewGuid());
    readonly string desktop = Path.Combine(Path.GetTempPath(), "installer-desktop-" + Guid.NewGuid());

    public Form1Tests()
    {
        Directory.CreateDirectory(folder);
        // Mono reads the desktop folder from XDG_DESKTOP_DIR, so shortcuts land in a folder of the test's own.
        Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", desktop);
    }

    public void Dispose()
    {
        foreach (var made in new[] { folder, desktop })
            if (Directory.Exists(made)) Directory.Delete(made, true);
    }

    // Mono's WinForms posts await continuations to the first UI thread only, so every window of the
    // tests runs on this one thread, as the program's run on its main thread.
    static readonly BlockingCollection<Action> uiThread = StartUiThread();

    static BlockingCollection<Action> StartUiThread()
    {
        var work = new BlockingCollection<Action>();
        // Application.Run blocks inside an action, so a second queued test waits here until the
        // previous window has closed; IsBackground lets the process exit with the thread idle.
        var thread = new Thread(() => { foreach (var action in work.GetConsumingEnumerable()) action(); }) { IsBackground = true };
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        return work;
    }

    // Runs Form1 as Program does and hands it to the test once shown; returns when the window closes.
    static void Run(Func<Form1, Task> whenShown)
    {
        // Written on the UI thread and read only after closed.Wait returns, so the test sees the
        // value set before closed.Set.
        Exception? error = null;
        using var closed = new ManualResetEventSlim();
        uiThread.Add(() =>
        {
            try
            {
                var form = new Form1();
                form.Shown += async (s, e) =>
                {
                    // Closing the form on failure lets Application.Run return, so the test reports
                    // the error instead of waiting out the timeout.
                    try { await whenShown(form); }
                    catch (Exception ex) { error = ex; form.Close(); }
                };
                Application.Run(form);
            }
            catch (Exception ex) { error = ex; }
            finally { closed.Set(); }
        });
        // A window still open after 60 seconds fails the test here rather than hanging it.
        Assert.True(closed.Wait(TimeSpan.FromSeconds(60)), "the window did not close");
        if (error != null) throw new Exception("failed on the UI thread", error);
    }

    /// <summary>
    /// The null-forgiving operator means a misspelt field name throws NullReferenceException
    /// instead of returning null.
    /// </summary>
    static T Get<T>(Form1 form, string field) =>
        (T)typeof(Form1).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(form);

    /// <summary>
    /// Invoke wraps an exception thrown synchronously by the method in TargetInvocationException;
    /// the result is boxed, so callers cast it.
    /// </summary>
    static object Call(Form1 form, string method, params object[] args) =>
        typeof(Form1).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(form, args);

    [Fact]
    public void Start_ShowsTheWindowLaidOut()
    {
        Run(form =>
        {
            Assert.Equal(new Size(600, 360), form.ClientSize);
            foreach (var name in new[] { "picBoxBackground", "txtInstallPath", "btnChooseLocation", "lblProgress", "btnInstall" })
            {
                var control = Get<Control>(form, name);
                Assert.True(control.Visible && form.ClientRectangle.Contains(control.Bounds), name);
                Assert.False(control.Size.IsEmpty, name);
            }
            var back = Get<Panel>(form, "panelProgressBack");
            var front = Get<Panel>(form, "panelProgressFront");
            // 473 is also the filled width the install test expects once extraction completes.
            Assert.Equal(473, back.Width);
            // The bar starts empty at the back panel's left end; Mono keeps a control at least 1 px wide.
            Assert.Equal(back.Location, front.Location);
            Assert.True(front.Width <= 1);
            Assert.Equal(("Install", "Choose Location"), (Get<Button>(form, "btnInstall").Text, Get<Button>(form, "btnChooseLocation").Text));
            Assert.Equal("", Get<Label>(form, "txtInstallPath").Text);
            form.Close();
            return Task.CompletedTask;
        });
    }

    // Clicks the location button and answers the folder dialog: picks the Personal folder, then clicks the answer.
    static string ChooseLocation(string answer)
    {
        string path = "";
        Run(form =>
        {
            var label = Get<Label>(form, "txtInstallPath");
            label.Text = Path.GetTempPath();
            // PerformClick below does not return while the dialog is open, so this timer, whose
            // ticks still run during the dialog, finds and answers it.
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                // Any open form other than this one is taken as the dialog; before it appears, the
                // tick simply returns and polls again.
                var dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != form);
                if (dialog == null) return;
                timer.Stop();
                var tree = dialog.Controls.OfType<TreeView>().Single();
                // Single throws unless exactly one child of the first root node is named Personal.
                tree.SelectedNode = tree.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == "Personal");
                dialog.Controls.OfType<Button>().Single(b => b.Text == answer).PerformClick();
            };
            timer.Start();
            Get<Button>(form, "btnChooseLocation").PerformClick();
            path = label.Text;
            form.Close();
            return Task.CompletedTask;
        });
        return path;
    }

    [Fact]
    public void ChooseLocation_OkPutsTheFolderIntoThePathLabel_CancelKeepsIt()
    {
        // OK yields the Personal folder, while Cancel leaves the temp path set before the click.
        Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.Personal), ChooseLocation("OK"));
        Assert.Equal(Path.GetTempPath(), ChooseLocation("Cancel"));
    }

    [Fact]
    public void Install_UnpacksTheArchiveMakesTheShortcutStartsTheAppAndCloses()
    {
        string progress = "";
        int bar = 0;
        Run(form =>
        {
            Get<Label>(form, "txtInstallPath").Text = folder;
            // Read while the form is closing, because after Run returns the window is gone.
            form.FormClosing += (s, e) => (progress, bar) = (Get<Label>(form, "lblProgress").Text, Get<Panel>(form, "panelProgressFront").Width);
            var install = Get<Button>(form, "btnInstall");
            install.PerformClick();
            // The first install awaits its extraction: a second click must not reach the open archive.
            Assert.False(install.Enabled);
            install.PerformClick();
            // Unlike the other tests, the callback leaves the form open; Run returns only once the
            // install closes it.
            return Task.CompletedTask;
        });
        string exe = Path.Combine(folder, "Release/bizflow_ai.exe");
        Assert.True(File.Exists(Path.Combine(folder, "BizFlowAI.zip")));
        Assert.True(File.Exists(exe));
        Assert.Equal(("Extraction complete", 473), (progress, bar));
        // The shortcut is written as plain key=value text, so its target line can be matched
        // directly.
        Assert.Contains("TargetPath=" + exe + "\n", File.ReadAllText(Path.Combine(desktop, "BizFlowAI.lnk")));
    }

    [Fact]
    public void UpdateProgressPanel_ScalesTheBarAndKeepsItForAnEmptyArchive()
    {
        Run(form =>
        {
            var front = Get<Panel>(form, "panelProgressFront");
            // 473 × 3 / 8 = 177.375, which gives 177.
            Call(form, "UpdateProgressPanel", 3, 8);
            Assert.Equal(177, front.Width);
            // Zero entries leave the width as it was instead of dividing by zero.
            Call(form, "UpdateProgressPanel", 0, 0);
            Assert.Equal(177, front.Width);
            form.Close();
            return Task.CompletedTask;
        });
    }

    [Fact]
    public void ExtractZipWithProgress_MakesFoldersAndOverwritesAnEarlierInstall()
    {
        string zip = Path.Combine(folder, "test.zip");
        // Mixes directory entries ending in "/" with a file whose parent folders have no entries,
        // so extraction must create them itself.
        using (var archive = ZipFile.Open(zip, ZipArchiveMode.Create))
        {
            archive.CreateEntry("Release/");
            archive.CreateEntry("Release/empty/");
            using (var writer = new StreamWriter(archive.CreateEntry("Release/app.txt").Open())) writer.Write("new");
            using (var writer = new StreamWriter(archive.CreateEntry("data/deep/notes.txt").Open())) writer.Write("notes");
        }
        string target = Path.Combine(folder, "target");
        // An older app.txt is in place so the test can check it gets overwritten.
        Directory.CreateDirectory(Path.Combine(target, "Release"));
        File.WriteAllText(Path.Combine(target, "Release/app.txt"), "from an earlier install");

        Run(async form =>
        {
            // Awaited on the UI thread, as the form's own install would await it.
            await (Task)Call(form, "ExtractZipWithProgress", zip, target);
            form.Close();
        });
        Assert.True(Directory.Exists(Path.Combine(target, "Release/empty")));
        Assert.Equal("new", File.ReadAllText(Path.Combine(target, "Release/app.txt")));
        Assert.Equal("notes", File.ReadAllText(Path.Combine(target, "data/deep/notes.txt")));
    }

    [Fact]
    public void CreateDesktopShortcut_KeepsASingleQuoteInThePath()
    {
        // The apostrophe must survive verbatim in both lines of the shortcut text; the folder
        // itself is never created.
        string target = Path.Combine(folder, "it's here/bizflow_ai.exe");
        Form1.ShortcutCreator.CreateDesktopShortcut("BizFlowAI", target);
        Assert.Equal("TargetPath=" + target + "\nWorkingDirectory=" + Path.GetDirectoryName(target) + "\n",
            File.ReadAllText(Path.Combine(desktop, "BizFlowAI.lnk")));
    }
}
