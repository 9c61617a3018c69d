#!/usr/bin/env bash
# Builds every project into out/ and runs the tests under Mono, with the path stand-in loaded
# and a virtual display for the WinForms tests.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Program.sln -nologo -v quiet
runner=$(find "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3" -path '*net48/xunit.console.exe' | head -1)
# The tests run with a fresh private HOME: Mono keeps the registry, and with it the DEMO trial's
# used runs, under $HOME/.mono, so each run starts on a new machine's trial.
testhome=$(mktemp -d)
trap 'rm -rf "$testhome"' EXIT
status=0
xvfb-run -a env HOME="$testhome" LD_PRELOAD="$PWD/out/bin/winpath.so" \
    mono "$runner" out/bin/Tests.dll -noshadow -parallel none -xml out/bin/test-results.xml "$@" || status=$?
if [ -f out/bin/test-results.xml ]; then
    python3 - <<'PY'
import xml.etree.ElementTree as ET
a = ET.parse("out/bin/test-results.xml").getroot().find("assembly")
print(f"{a.get('passed')} passed, {int(a.get('failed')) + int(a.get('errors', 0))} failed, {a.get('skipped')} skipped")
PY
fi
exit $status
