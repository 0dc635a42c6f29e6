#!/bin/bash
# ./run.sh test          builds everything and runs the tests under Xvfb.
# ./run.sh start [root]  starts the cloud stand-in and the 3ds Max stand-in with the sample scene,
#                        the plug-in and a 3ds Max root folder (a fresh one unless given).
set -e
cd "$(dirname "$0")"
if ! command -v mono > /dev/null || ! command -v xvfb-run > /dev/null; then
    apt-get update -q && DEBIAN_FRONTEND=noninteractive apt-get install -y -q mono-devel xvfb xauth
fi
dotnet build solmeRel.slnx -nologo -v q
export MONO_IOMAP=all
case "$1" in
test)
    runner="$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
    xvfb-run -a timeout 900 mono "$runner" tests/bin/Debug/tests.dll -noshadow
    ;;
start)
    root="${2:-$(mktemp -d)}"
    mkdir -p "$root/Ribbon/Extensions"
    # A cloud stand-in that already runs keeps its sessions; a second one can't take the port.
    mono stubs/cloud/bin/Debug/cloud.exe "${SOLMEREL_CLOUD_URL:-http://localhost:8765/}" "$PWD/stubs/cloud/uploads" >> stubs/cloud/cloud.log 2>&1 &
    sleep 1
    echo "3ds Max root folder: $root; uploads: stubs/cloud/uploads"
    xvfb=; [ -n "$DISPLAY" ] || xvfb="xvfb-run -a"
    $xvfb mono stubs/3dsMax/bin/Debug/3dsMax.exe "$root" stubs/3dsMax/sample.txt solmeRelAutodesk3DSMAXPlugin/bin/Debug/solmeRelAutodesk3DSMAXPlugin.dll
    ;;
*)
    sed -n 2,4p "$0"
    exit 2
    ;;
esac
