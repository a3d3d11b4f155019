/*
 * Tests client version saving, the launcher updater and the game updater against TestServer. Each
 * test gets a fresh working folder, a new server that also receives statistics, and a thread pool
 * sized 5 and 5. The updaters are called directly with a progress object. The ResObj they return,
 * the files on disk and the statistics requests are all checked.
 */
using System.IO;
using System.Linq;
using Garvero.Toc.Launcher.Common.AutoUpdate;
using Garvero.Toc.Launcher.Common.Common;
using Garvero.Toc.Launcher.Common.Config;
using Garvero.Toc.Launcher.Common.GameUpdate;
using NUnit.Framework;

[TestFixture, NonParallelizable]
public class UpdateTests
{
    private TestServer m_Server;

    [SetUp]
    public void SetUp()
    {
        TestServer.TempDir();
        m_Server = new TestServer();
        SimpleThreadPool.InitPool(5, 5);
    }

    [TearDown]
    public void TearDown() { m_Server.Dispose(); }

    [Test]
    public void ClientConfigSavedVersionsComeBackOnRead()
    {
        ClientConfig.s_LauncherVersion = 7;
        ClientConfig.s_GameVersion = 12;
        ClientConfig.Save();
        ClientConfig.s_LauncherVersion = ClientConfig.s_GameVersion = -1;
        ClientConfig.Read();
        Assert.AreEqual(7, ClientConfig.s_LauncherVersion);
        Assert.AreEqual(12, ClientConfig.s_GameVersion);
    }

    private ResObj Launcher(int curVersion, string md5)
    {
        byte[] zip = TestServer.Zip("notes.txt", "launcher 2");
        m_Server.Files["/l/2.zip"] = zip;
        // The version file gives version 2, its zip folder URL and an MD5; a null md5 argument
        // uses the zip's real hash.
        m_Server.Text("/l/version.txt", "version=2\r\nurl=" + m_Server.Url + "l/\r\nmd5=" + (md5 ?? MD5Helper.GetMD5Bytes(zip)) + "\r\n");
        ProgressInfo progress = new ProgressInfo();
        // TestServer matches on path only, so the query suffix on the version URL is ignored.
        return LauncherUpdator.CheckAndUpdate(curVersion, m_Server.Url + "l/version.txt?2026122510", ref progress);
    }

    [Test]
    public void LauncherUpdateCopiesNewFilesAndReportsEachStep()
    {
        ResObj res = Launcher(1, null);
        Assert.IsTrue(res.IsSuccess(), res.CodeMsg);
        // Obj carries the new launcher version, and the zip's files land in the working folder.
        Assert.AreEqual(2, res.Obj);
        Assert.AreEqual("launcher 2", File.ReadAllText("notes.txt"));
        Assert.IsEmpty(Directory.GetFileSystemEntries("launchertemp"));
        // Steps 2, 3 and 4 each report success; everything from &mac on is cut off before
        // comparing, and order is not checked.
        CollectionAssert.AreEquivalent(new[] { "operateid=2&status=0", "operateid=3&status=0", "operateid=4&status=0" },
            m_Server.Compass("launcher", 3).Select(r => r.Substring(0, r.IndexOf("&mac"))));
    }

    [Test]
    public void LauncherAtTheServersVersionIsUpToDate()
    {
        ResObj res = Launcher(2, null);
        Assert.IsTrue(res.IsSuccess());
        Assert.IsNull(res.Obj);
        Assert.IsFalse(File.Exists("notes.txt"));
        // At the server's version nothing is downloaded, and only the check step, operateid 1, is
        // reported.
        StringAssert.StartsWith("operateid=1&status=0", m_Server.Compass("launcher", 1).Single());
    }

    [Test]
    public void LauncherMd5MismatchIsRefused()
    {
        ResObj res = Launcher(1, "0123456789abcdef0123456789abcdef");
        Assert.AreEqual(ErrorCode.LAUNCHER_UPDATE_ZIP_WRONG_MD5, res.Code);
        StringAssert.StartsWith("解压launcher失败", res.CodeMsg);
        Assert.IsFalse(File.Exists("notes.txt"));
        // A 32-hex MD5 that differs from the zip's makes extraction refuse, leaves no files and
        // reports errormsg=4.
        Assert.That(m_Server.Compass("launcher", 3), Has.Some.EndsWith("errormsg=4"));
    }

    [Test]
    public void LauncherServerUnreachableIsAnError()
    {
        ProgressInfo progress = new ProgressInfo();
        // Nothing answers on port 1 locally, so the check step fails with status 1.
        ResObj res = LauncherUpdator.CheckAndUpdate(1, "http://localhost:1/version.txt", ref progress);
        Assert.AreEqual(ErrorCode.LAUNCHER_UPDATE_ERROR, res.Code);
        StringAssert.StartsWith("operateid=1&status=1", m_Server.Compass("launcher", 1).Single());
    }

    [Test]
    public void StatisticsOffSendsNothing()
    {
        ServerConfig.s_CompassIsOpen = false;
        Assert.IsTrue(Launcher(1, null).IsSuccess());
        // With statistics off, no request arrives within half a second; Compass with count 0
        // returns at once.
        System.Threading.Thread.Sleep(500);
        Assert.IsEmpty(m_Server.Compass("launcher", 0));
    }

    // game versions 1 (full package all3 holds them all), 2 and 3, each diff writing its number into data/v.txt
    private ResObj Game(int curVersion, string badMd5Line, out ProgressInfo progress, string missing = null)
    {
        // Only the full package contains base.txt, so that file shows which path ran.
        byte[] all = TestServer.Zip("data/v.txt", "3", "data/base.txt", "1");
        byte[] d2 = TestServer.Zip("data/v.txt", "2"), d3 = TestServer.Zip("data/v.txt", "3");
        m_Server.Files["/g/all3.zip"] = all;
        m_Server.Files["/g/2.zip"] = d2;
        m_Server.Files["/g/3.zip"] = d3;
        if (missing != null)
            m_Server.Files.Remove(missing);
        // Each line is resN or resallN followed by MD5|size; badMd5Line replaces the full-package
        // line to test malformed or wrong entries.
        m_Server.Text("/g/version.txt", "url=" + m_Server.Url + "g/\r\n" + (badMd5Line ?? "resall3=" + MD5Helper.GetMD5Bytes(all) + "|" + all.Length) + "\r\n"
            + "res1=00|1\r\nres2=" + MD5Helper.GetMD5Bytes(d2) + "|" + d2.Length + "\r\nres3=" + MD5Helper.GetMD5Bytes(d3) + "|" + d3.Length + "\r\n");
        progress = new ProgressInfo();
        return GameUpdator.CheckAndUpdate(curVersion, m_Server.Url + "g/version.txt?2026122510", ref progress);
    }

    [Test]
    public void NoGameGetsTheFullPackageThenIsUpToDate()
    {
        ProgressInfo progress;
        ResObj res = Game(-1, null, out progress);
        Assert.IsTrue(res.IsSuccess(), res.CodeMsg);
        Assert.AreEqual(3, res.Obj);
        Assert.AreEqual("1", File.ReadAllText("bin/data/base.txt"));
        // From -1 the full package alone brings the game to version 3, diffs are never fetched,
        // and progress ends at its maximum.
        Assert.AreEqual(progress.m_MaxValue, progress.m_Value);
        lock (m_Server.Requests)
            CollectionAssert.DoesNotContain(m_Server.Requests, "/g/2.zip");
        Assert.That(m_Server.Compass("gameupdate", 3), Has.Some.Contains("zipname=all3"));

        // A second run at version 3 downloads nothing and returns a null Obj.
        res = Game(3, null, out progress);
        Assert.IsNull(res.Obj);
        Assert.AreEqual("检查完成，游戏版本已是最新。", progress.m_Txt);
    }

    [Test]
    public void GameWithDiffsAboveGetsOnlyThoseInVersionOrder()
    {
        ProgressInfo progress;
        ResObj res = Game(1, null, out progress);
        Assert.IsTrue(res.IsSuccess(), res.CodeMsg);
        Assert.AreEqual(3, res.Obj);
        // From version 1, diffs 2 and 3 apply in order, so v.txt ends as 3, and statistics name
        // the span 2_3.
        Assert.AreEqual("3", File.ReadAllText("bin/data/v.txt"));
        Assert.IsFalse(File.Exists("bin/data/base.txt"));
        lock (m_Server.Requests)
            CollectionAssert.DoesNotContain(m_Server.Requests, "/g/all3.zip");
        Assert.That(m_Server.Compass("gameupdate", 3), Has.Some.Contains("zipname=2_3"));
    }

    [Test]
    public void GameErrorsMd5MismatchAndBadVersionFile()
    {
        ProgressInfo progress;
        // A hash mismatch, a line without MD5|size, and a missing diff for either version each map
        // to their own ErrorCode.
        Assert.AreEqual(ErrorCode.GAME_UPDATE_ZIP_WRONG_MD5, Game(-1, "resall3=0123|10", out progress).Code);
        Assert.IsFalse(File.Exists("bin/data/v.txt"));
        Assert.AreEqual(ErrorCode.GAME_UPDATE_CONFIG_ERROR, Game(-1, "resall3=nosize", out progress).Code);
        Assert.AreEqual(ErrorCode.GAME_UPDATE_DOWNLOAD_FAILED, Game(1, null, out progress, "/g/3.zip").Code);
        Assert.AreEqual(ErrorCode.GAME_UPDATE_DOWNLOAD_FAILED, Game(1, null, out progress, "/g/2.zip").Code);
        // Eight requests are awaited; among them are failures on unzip (104), on check (105) and
        // on download of span 2_3 (106).
        CollectionAssert.IsSupersetOf(m_Server.Compass("gameupdate", 8), new[] { "operateid=4&status=1&macaddress=" + GameCache.MacAddress + "&errormsg=104",
            "operateid=1&status=1&macaddress=" + GameCache.MacAddress + "&errormsg=105",
            "operateid=3&status=1&macaddress=" + GameCache.MacAddress + "&zipname=2_3&errormsg=106" });
    }
}
