/*
 * Constructing it binds a random local port and starts a background request loop. It also points
 * ServerConfig's statistics URL at its /compass/ path and turns statistics on, so the app's
 * reports arrive here. Tests register response bodies in Files by absolute path. Compass reads
 * back the recorded path-and-query strings and polls until enough have arrived.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Garvero.Toc.Launcher.Common.Config;

// The tests' own HTTP server: serves the files it is given and records every request.
class TestServer : IDisposable
{
    public readonly string Url;
    public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
    public readonly List<string> Requests = new List<string>();
    private readonly HttpListener m_Listener = new HttpListener();

    public TestServer()
    {
        // The port falls between 20000 and 39999.
        int port = 20000 + new Random().Next(20000);
        Url = "http://localhost:" + port + "/";
        m_Listener.Prefixes.Add(Url);
        m_Listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
        ServerConfig.s_CompassUrl = Url + "compass/";
        ServerConfig.s_CompassIsOpen = true;
    }

    private void Serve()
    {
        while (m_Listener.IsListening)
        {
            HttpListenerContext c;
            // Closing the listener makes GetContext throw, which ends the loop.
            try { c = m_Listener.GetContext(); } catch { return; }
            lock (Requests) Requests.Add(c.Request.Url.PathAndQuery);
            byte[] data;
            // Any /compass/ path gets 200 with an empty body even when it is not registered; other
            // unknown paths get 404.
            c.Response.StatusCode = Files.TryGetValue(c.Request.Url.AbsolutePath, out data) || c.Request.Url.AbsolutePath.StartsWith("/compass/") ? 200 : 404;
            data = data ?? new byte[0];
            c.Response.OutputStream.Write(data, 0, data.Length);
            c.Response.Close();
        }
    }

    public void Text(string path, string text) { Files[path] = Encoding.UTF8.GetBytes(text); }

    public static byte[] Zip(params string[] nameAndContent)
    {
        var buf = new MemoryStream();
        using (var zip = new ZipArchive(buf, ZipArchiveMode.Create))
            for (int i = 0; i < nameAndContent.Length; i += 2)
                using (var w = new StreamWriter(zip.CreateEntry(nameAndContent[i]).Open()))
                    w.Write(nameAndContent[i + 1]);
        // The buffer is read only after the archive is disposed, because disposal writes the zip's
        // central directory.
        return buf.ToArray();
    }

    // statistics requests of one kind ("launcher" or "gameupdate"), waiting for at least count of them
    public List<string> Compass(string kind, int count)
    {
        for (int i = 0; i < 100 && Select(kind).Count < count; i++)
            Thread.Sleep(50);
        return Select(kind);
    }

    private List<string> Select(string kind)
    {
        // Keeps the text from operateid= onward and drops the path prefix.
        lock (Requests) return Requests.Where(r => r.StartsWith("/compass/" + kind + "?")).Select(r => r.Substring(r.IndexOf("operateid="))).ToList();
    }

    public void Dispose() { m_Listener.Close(); }

    // a fresh working folder, as the program's own folder
    public static string TempDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), "launchertest-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        // Also changes the process working directory, so the app's relative config, cache and bin
        // paths land here.
        Environment.CurrentDirectory = dir;
        return dir;
    }
}
