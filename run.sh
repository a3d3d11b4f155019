#!/usr/bin/env bash
# Builds the launcher and the stand-in game, starts the stand-in update server (stubs/server.py)
# and an X display (Xvfb, with openbox when installed) when none is set, then starts the launcher from its own folder.
set -e
cd "$(dirname "$0")"
dotnet build GarveroTocLauncher.sln -v q -nologo
dotnet build stubs/game/Game.csproj -v q -nologo
if ! curl -s -o /dev/null http://localhost:8765/game/version.txt; then
  python3 stubs/server.py --game-exe stubs/game/bin/Debug/net48/Launcher.exe &
  sleep 1
fi
if [ -z "$DISPLAY" ]; then
  Xvfb :99 -screen 0 1280x800x24 & export DISPLAY=:99; sleep 1
  if command -v openbox >/dev/null; then openbox & fi  # minimizing a window needs a window manager
fi
cd GarveroTocLauncherMy7k7k/bin/Debug/net48
exec mono Garvero.Toc.Launcher.My7k7k.exe
