#!/usr/bin/env bash
# ./build.sh        builds the plug-in, the stand-ins, the example host and the tests
# ./build.sh test   builds, then runs every test under Mono (in Xvfb when there is no display)
# ./build.sh run    builds, then starts the example host
set -euo pipefail
cd "$(dirname "$0")"
dotnet build example/Example.csproj -nologo -v q
dotnet build tests/Tests.csproj -nologo -v q
case "${1:-}" in
  test)
    bin=tests/bin/Debug
    # The console runner is copied beside the tests, so Application.StartupPath is the tests' folder.
    cp -u ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/* "$bin"/
    x=""; [ -n "${DISPLAY:-}" ] || x="xvfb-run -a -s '-screen 0 1280x800x24'"
    eval MONO_IOMAP=all $x mono "$bin/xunit.console.exe" "$bin/HistoryImport.Tests.dll" -noappdomain -parallel none
    ;;
  run)
    x=""; [ -n "${DISPLAY:-}" ] || x="xvfb-run -a -s '-screen 0 1280x800x24'"
    eval MONO_IOMAP=all $x mono example/bin/Debug/HistoryImportExample.exe
    ;;
esac
