#!/usr/bin/env bash
# Builds the solution, starts one Xvfb, runs the xunit tests under Mono and prints "N passed, N failed".
set -u
cd "$(dirname "$0")"
dotnet build BookReader.slnx -c Release -nologo -v q || exit 1
work=$(mktemp -d)
mkdir -p "$work/home" "$work/registry" "$work/tmp" "$work/data" "$work/eventlog"
Xvfb :57 -screen 0 1024x768x24 -nolisten tcp >/dev/null 2>&1 &
xvfb=$!
export DISPLAY=:57 HOME="$work/home" MONO_REGISTRY_PATH="$work/registry" TMPDIR="$work/tmp" \
       XDG_DATA_HOME="$work/data" MONO_EVENTLOG_TYPE="local:$work/eventlog" MONO_IOMAP=all
sleep 1
runner=$(ls -d ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net472 2>/dev/null || true)
[ -n "$runner" ] || runner=$(ls -d /root/.nuget/packages/xunit.runner.console/2.9.3/tools/net472)
cd tests/bin/Release/net48
# The runner sits beside Tests.dll so that Application.StartupPath is the folder holding the reader's files.
cp "$runner"/xunit.console.exe "$runner"/xunit.console.exe.config "$runner"/xunit.runner.*.dll .
mono xunit.console.exe Tests.dll -noshadow -parallel none -xml "$work/results.xml"
rc=$?
kill "$xvfb" 2>/dev/null
python3 - "$work/results.xml" <<'PY'
import sys, xml.etree.ElementTree as ET
try:
    a = ET.parse(sys.argv[1]).getroot().findall("assembly")
except Exception:
    a = []
p = sum(int(x.get("passed", 0)) for x in a)
f = sum(int(x.get("failed", 0)) + int(x.get("errors", 0)) for x in a)
print(f"{p} passed, {f} failed")
sys.exit(0 if a and f == 0 else 1)
PY
