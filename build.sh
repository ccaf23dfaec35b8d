#!/usr/bin/env bash
# Installs what is missing (Mono, Xvfb, libgdiplus, ffmpeg, mediainfo from Debian), builds
# every program, stand-in and the tests into bin/, then runs the tests under Xvfb in a
# home folder made for the run (My Documents and Mono's registry live there).
set -euo pipefail
cd "$(dirname "$0")"

missing=""
for package in mono-complete xvfb xauth libgdiplus ffmpeg mediainfo gcc; do
    dpkg -s "$package" >/dev/null 2>&1 || missing="$missing $package"
done
if [ -n "$missing" ]; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $missing >/dev/null
fi

rm -f bin/test-results.xml
for project in Remove/Remove.csproj Ralbevan/Ralbevan.csproj LordeVik/LordeVik.csproj tests/Tests.csproj; do
    dotnet build -nologo -v q "$project"
done

packages=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')
console="$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
home=$(mktemp -d)
HOME="$home" MONO_IOMAP=all timeout 3000 xvfb-run -a -s "-screen 0 1280x1024x24" \
    mono "$console" bin/Tests.dll -noappdomain -parallel none -xml bin/test-results.xml "$@"
