/*
 * NUnit tests that drive the main window: entering the game, reporting failures to statistics,
 * opening a link, and the window's state after a real game update served by TestServer. Private
 * fields and handlers are reached by name through reflection, so renaming them breaks these tests.
 * The tests run one at a time because they change the working directory, PATH and static config.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using Garvero.Toc.Launcher.Common.Common;
using Garvero.Toc.Launcher.Common.Config;
using Garvero.Toc.Launcher.My7k7k;
using NUnit.Framework;

[TestFixture, NonParallelizable]
public class MainFormTests
{
    private static readonly string Home = AppDomain.CurrentDomain.BaseDirectory;

    // the file that a started program writes, once it is there
    private static string WaitAndRead(string path)
    {
        // Polls up to 100 times at 100 ms, about 10 s; if the file never appears, ReadAllText
        // throws and the test fails.
        for (int i = 0; i < 100 && !File.Exists(path); i++)
            Thread.Sleep(100);
        return File.ReadAllText(path).Trim();
    }

    [Test]
    public void EnterGameStartsTheGameWithItsParams()
    {
        Directory.CreateDirectory(Path.Combine(Home, "bin"));
        // The game comes from the build output of the stubs/game project four folders up, so that
        // project must be built first.
        File.Copy(Path.Combine(Home, "../../../../stubs/game/bin/Debug/net48/Launcher.exe"), Path.Combine(Home, "bin/Launcher.exe"), true);
        string started = Path.Combine(Home, "bin/started.txt");
        File.Delete(started);
        MainForm7k7k form = new MainForm7k7k();
        // Entering is allowed before the game update has finished.
        Assert.IsFalse(form.GameUpdateComplete());
        form.fnEnterGame("userid=42&token=a b");
        // The whole content, space included, reaches the game as a single argument prefixed with
        // Params=.
        Assert.AreEqual("Params=userid=42&token=a b", WaitAndRead(started));
        Directory.Delete(Path.Combine(Home, "bin"), true);
    }

    [Test]
    public void MissingGameSendsFailureWithUserId()
    {
        if (Directory.Exists(Path.Combine(Home, "bin")))
            Directory.Delete(Path.Combine(Home, "bin"), true);
        using (TestServer server = new TestServer())
        {
            new MainForm7k7k().fnEnterGame("userid=42&token=abc");
            // With no bin folder, entering reports status 1 and a puid taken from userid in the
            // content.
            StringAssert.StartsWith("operateid=6&status=1&macaddress=" + GameCache.MacAddress + "&puid=42&errormsg=108", server.Compass("launcher", 1)[0]);
        }
    }

    [Test]
    public void LinkButtonOpensItsAddressWithXdgOpen()
    {
        string dir = TestServer.TempDir();
        // A shell script named xdg-open, placed first on PATH, writes its arguments to opened.txt,
        // so the test can read back the address the button passes.
        File.WriteAllText(Path.Combine(dir, "xdg-open"), "#!/bin/sh\necho \"$@\" > " + dir + "/opened.txt\n");
        System.Diagnostics.Process.Start("chmod", "+x " + dir + "/xdg-open").WaitForExit();
        Environment.SetEnvironmentVariable("PATH", dir + ":" + Environment.GetEnvironmentVariable("PATH"));
        MainForm7k7k form = new MainForm7k7k();
        // The private click handler is called by name with a null sender and null args.
        typeof(MainForm7k7k).GetMethod("forumBtn_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, null });
        Assert.AreEqual("https://jq.qq.com/?_wv=1027&k=5jin7Df", WaitAndRead(Path.Combine(dir, "opened.txt")));
    }

    private static T Field<T>(object form, string name)
    {
        // Throws if no instance field has that name.
        return (T)typeof(MainForm7k7k).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
    }

    // the main window shown in a fresh folder (launcher version 3, no game), until its game update from the test server has ended
    private static MainForm7k7k ShowUntilUpdated(TestServer server)
    {
        TestServer.TempDir();
        byte[] all = TestServer.Zip("Launcher.exe", "game");
        server.Files["/g/all1.zip"] = all;
        // The version file offers only the full package resall1 as MD5|length; because game.conf
        // holds version -1, the window takes that package.
        server.Text("/g/version.txt", "url=" + server.Url + "g/\r\nresall1=" + MD5Helper.GetMD5Bytes(all) + "|" + all.Length + "\r\n");
        Directory.CreateDirectory("config");
        // Relative config and cache paths resolve in the fresh working folder, so the window reads
        // these files.
        File.WriteAllText("config/server.ini", "game.url=" + server.Url + "g/version.txt\ncompass.url=" + server.Url + "compass/\n");
        Directory.CreateDirectory("cache");
        File.WriteAllText("cache/launcher.conf", "version.launcher=3\n");
        File.WriteAllText("cache/game.conf", "version.game=-1\n");
        MainForm7k7k form = new MainForm7k7k();
        form.Show();
        Assert.IsFalse(form.GameUpdateComplete());
        Pump(form.GameUpdateComplete);
        return form;
    }

    // runs the window's messages until done (the window manager answers later), or for 6 s
    private static void Pump(Func<bool> done)
    {
        for (int i = 0; i < 300 && !done(); i++)
        {
            Application.DoEvents();
            Thread.Sleep(20);
        }
        // The final DoEvents handles the messages queued by the last state change.
        Application.DoEvents();
    }

    [Test]
    public void ShownWindowShowsLauncherVersionAndLoginPageAndAllowsEnteringOnceUpdated()
    {
        using (TestServer server = new TestServer())
        using (MainForm7k7k form = ShowUntilUpdated(server))
        {
            Assert.IsTrue(form.GameUpdateComplete());
            Assert.IsTrue(File.Exists("bin/Launcher.exe"));
            // The label shows launcher version 3 from the cache/launcher.conf written earlier.
            Assert.AreEqual("当前版本号：3", Field<Label>(form, "versionLabel").Text);
            // Script in the login page can call the form's public methods, such as fnEnterGame.
            Assert.AreSame(form, Field<WebBrowser>(form, "loginwebBrowser").ObjectForScripting);
        }
    }

    [Test]
    public void EmptyContentShowsFailureLogsItAndSendsCode107()
    {
        using (TestServer server = new TestServer())
        using (MainForm7k7k form = ShowUntilUpdated(server))
        {
            Form shown = null;
            // fnEnterGame("") shows a modal dialog and returns only after it closes, so a timer
            // ticking inside that dialog's loop finds and closes it.
            System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer { Interval = 100 };
            closer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms)
                    if (f != form && f.Modal)
                        shown = f;
                if (shown != null)
                    shown.Close();
            };
            closer.Start();
            form.fnEnterGame("");
            closer.Dispose();
            Assert.IsNotNull(shown);
            Assert.IsTrue(form.Visible);
            // Empty content gives error 107 with no puid field, and the main window stays visible.
            StringAssert.StartsWith("operateid=6&status=1&macaddress=" + GameCache.MacAddress + "&errormsg=107", server.Compass("launcher", 1)[0]);
            StringAssert.EndsWith("[ERROR] 登陆失败，验证账户失败，参数为空" + Environment.NewLine, File.ReadAllText(Path.Combine(Home, "log/launcher.log")));
        }
    }

    [Test]
    public void ButtonImageFollowsHoverPressAndLeave()
    {
        using (TestServer server = new TestServer())
        using (MainForm7k7k form = ShowUntilUpdated(server))
        {
            Button pay = Field<Button>(form, "payBtn");
            // the placeholders of the three states are plain grays 0x50, 0x70, 0x30
            foreach (var step in new[] { Tuple.Create("OnMouseEnter", 0x70), Tuple.Create("OnMouseDown", 0x30), Tuple.Create("OnMouseUp", 0x70), Tuple.Create("OnMouseLeave", 0x50) })
            {
                // The Down and Up handlers need MouseEventArgs; Enter and Leave take plain
                // EventArgs.
                object args = step.Item1.EndsWith("Down") || step.Item1.EndsWith("Up") ? new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) : EventArgs.Empty;
                typeof(Button).GetMethod(step.Item1, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(pay, new[] { args });
                // Releasing the button returns to the hover image, and leaving it restores the
                // normal image.
                Assert.AreEqual(step.Item2, ((Bitmap)pay.BackgroundImage).GetPixel(0, 0).R, step.Item1);
            }
        }
    }

    [Test]
    public void MinimizeRestoreMoveAndCloseCarryTheSkinWindow()
    {
        using (TestServer server = new TestServer())
        {
            MainForm7k7k form = ShowUntilUpdated(server);
            Form skin = Field<Form>(form, "m_BgForm");
            Assert.IsTrue(skin.Visible);
            Field<Button>(form, "minBtn").PerformClick();
            Pump(() => form.WindowState == FormWindowState.Minimized);
            Assert.AreEqual(FormWindowState.Minimized, form.WindowState);
            // Minimizing must hide the skin window as well.
            Assert.IsFalse(skin.Visible);
            form.WindowState = FormWindowState.Normal;
            // Restoring shows the skin window again and leaves both windows in the Normal state.
            Pump(() => skin.Visible);
            Assert.IsTrue(skin.Visible);
            Assert.AreEqual(FormWindowState.Normal, form.WindowState);
            Assert.AreEqual(FormWindowState.Normal, skin.WindowState);
            form.Location = new Point(40, 30);
            // Moving the main window moves the skin window at once, with no message pumping.
            Assert.AreEqual(form.Location, skin.Location);
            // The version is changed just before closing so the check proves that closing saves
            // the current values.
            ClientConfig.s_LauncherVersion = 4;
            Field<Button>(form, "closeBtn").PerformClick();
            Application.DoEvents();
            Assert.IsFalse(form.Visible);
            StringAssert.Contains("version.launcher=4", File.ReadAllText("cache/launcher.conf"));
            // Game version 1 is the version of the full package applied by the update.
            StringAssert.Contains("version.game=1", File.ReadAllText("cache/game.conf"));
        }
    }
}
