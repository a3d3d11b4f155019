#!/usr/bin/env python3
"""Stand-in for the launcher's update servers and statistics (compass) endpoint.

Not the real servers: a small HTTP server for this machine. It zips the plain
folders under content/ at start and serves
  /launcher/version.txt   version=N, url=BASE, md5=HEX of the highest launcher folder N
  /launcher/N.zip         launcher package N
  /game/version.txt       url=BASE, resallN=md5|size (full package), resK=md5|size (each diff)
  /game/allN.zip, K.zip   full package (folders 1..N laid over each other) and diff packages
  /compass/...            statistics requests: logged with their query, answered 200
"""
import argparse, hashlib, io, os, sys, zipfile
from http.server import ThreadingHTTPServer, BaseHTTPRequestHandler
from urllib.parse import urlsplit, parse_qsl


def versions(folder):
    return sorted(int(n) for n in os.listdir(folder) if n.isdigit()) if os.path.isdir(folder) else []


def add_folder(files, folder):
    for root, _, names in os.walk(folder):
        for name in names:
            path = os.path.join(root, name)
            files[os.path.relpath(path, folder).replace(os.sep, "/")] = path


def make_zip(files):
    buf = io.BytesIO()
    with zipfile.ZipFile(buf, "w", zipfile.ZIP_DEFLATED) as z:
        for arc in sorted(files):
            info = zipfile.ZipInfo(arc, (2020, 1, 1, 0, 0, 0))
            info.compress_type = zipfile.ZIP_DEFLATED
            with open(files[arc], "rb") as f:
                z.writestr(info, f.read())
    return buf.getvalue()


def build(content, game_exe):
    packages = {}
    launcher = versions(os.path.join(content, "launcher"))
    for v in launcher:
        files = {}
        add_folder(files, os.path.join(content, "launcher", str(v)))
        packages["/launcher/%d.zip" % v] = make_zip(files)
    game = versions(os.path.join(content, "game"))
    full = {}
    for i, v in enumerate(game):
        files = {}
        add_folder(files, os.path.join(content, "game", str(v)))
        if i == 0 and game_exe:
            files["Launcher.exe"] = game_exe
        full.update(files)
        packages["/game/%d.zip" % v] = make_zip(files)
    if game:
        packages["/game/all%d.zip" % game[-1]] = make_zip(full)
    return packages, launcher, game


def md5(data):
    return hashlib.md5(data).hexdigest()


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        path, query = urlsplit(self.path)[2:4]
        base = "http://%s" % self.headers.get("Host", "localhost")
        pk, launcher, game = self.server.packages, self.server.launcher, self.server.game
        if path == "/launcher/version.txt" and launcher:
            body = "version=%d\r\nurl=%s/launcher/\r\nmd5=%s\r\n" % (
                launcher[-1], base, md5(pk["/launcher/%d.zip" % launcher[-1]]))
        elif path == "/game/version.txt" and game:
            full = pk["/game/all%d.zip" % game[-1]]
            lines = ["url=%s/game/" % base, "resall%d=%s|%d" % (game[-1], md5(full), len(full))]
            lines += ["res%d=%s|%d" % (v, md5(pk["/game/%d.zip" % v]), len(pk["/game/%d.zip" % v])) for v in game]
            body = "\r\n".join(lines) + "\r\n"
        elif path.startswith("/compass/"):
            line = "%s %s\n" % (path[len("/compass/"):], dict(parse_qsl(query)))
            with open(self.server.log, "a") as f:
                f.write(line)
            sys.stdout.write("compass " + line)
            sys.stdout.flush()
            body = ""
        elif path in pk:
            return self.send(pk[path], "application/zip")
        else:
            return self.send_error(404)
        self.send(body.encode(), "text/plain")

    def send(self, data, kind):
        self.send_response(200)
        self.send_header("Content-Type", kind)
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def log_message(self, fmt, *args):
        pass


def main():
    here = os.path.dirname(os.path.abspath(__file__))
    p = argparse.ArgumentParser()
    p.add_argument("--port", type=int, default=8765)
    p.add_argument("--content", default=os.path.join(here, "content"))
    p.add_argument("--game-exe", help="stand-in game, packed as Launcher.exe into the first game version")
    p.add_argument("--log", default=os.path.join(here, "compass.log"))
    a = p.parse_args()
    server = ThreadingHTTPServer(("127.0.0.1", a.port), Handler)
    server.packages, server.launcher, server.game = build(a.content, a.game_exe)
    server.log = a.log
    print("update server on http://localhost:%d/ launcher %s game %s" % (a.port, server.launcher, server.game), flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
