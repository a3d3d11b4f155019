#!/usr/bin/env bash
# Builds the launcher, the stand-in game and the tests, then runs the tests under Mono on an X display.
set -e
cd "$(dirname "$0")/.."
dotnet build stubs/game/Game.csproj -v q -nologo
dotnet build tests/Tests.csproj -v q -nologo
if [ -z "$DISPLAY" ]; then
  Xvfb :98 -screen 0 1280x800x24 & xvfb=$!; export DISPLAY=:98; sleep 1
  openbox & sleep 1  # minimizing a window needs a window manager
fi
status=0
mono tests/bin/Debug/net48/Tests.exe || status=$?
[ -n "$xvfb" ] && kill $xvfb
exit $status
