using System;
using System.IO;
using System.Reflection;
using System.Threading;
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
        for (int i = 0; i < 100 && !File.Exists(path); i++)
            Thread.Sleep(100);
        return File.ReadAllText(path).Trim();
    }

    [Test]
    public void EnterGameStartsTheGameWithItsParams()
    {
        Directory.CreateDirectory(Path.Combine(Home, "bin"));
        File.Copy(Path.Combine(Home, "../../../../stubs/game/bin/Debug/net48/Launcher.exe"), Path.Combine(Home, "bin/Launcher.exe"), true);
        string started = Path.Combine(Home, "bin/started.txt");
        File.Delete(started);
        MainForm7k7k form = new MainForm7k7k();
        Assert.IsFalse(form.GameUpdateComplete());
        form.fnEnterGame("userid=42&token=a b");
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
            StringAssert.StartsWith("operateid=6&status=1&macaddress=" + GameCache.MacAdress + "&puid=42&errormsg=108", server.Compass("launcher", 1)[0]);
        }
    }

    [Test]
    public void LinkButtonOpensItsAddressWithXdgOpen()
    {
        string dir = TestServer.TempDir();
        File.WriteAllText(Path.Combine(dir, "xdg-open"), "#!/bin/sh\necho \"$@\" > " + dir + "/opened.txt\n");
        System.Diagnostics.Process.Start("chmod", "+x " + dir + "/xdg-open").WaitForExit();
        Environment.SetEnvironmentVariable("PATH", dir + ":" + Environment.GetEnvironmentVariable("PATH"));
        MainForm7k7k form = new MainForm7k7k();
        typeof(MainForm7k7k).GetMethod("forumBtn_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, null });
        Assert.AreEqual("https://jq.qq.com/?_wv=1027&k=5jin7Df", WaitAndRead(Path.Combine(dir, "opened.txt")));
    }
}
