#!/usr/bin/env bash
# Installs what is missing, builds, starts the viewer on 127.0.0.1 for the page tests (on a copy of
# the web root and of the sample data), runs every test under Mono, stops what it started and
# prints "N passed, N failed". Setting: TEST_PORT (default 8090).
set -e
cd "$(dirname "$0")/.."
bash scripts/install.sh
dotnet build tests/Tests.csproj -nologo -v q
export RUN_DIR=/tmp/tcmsv2-test PORT=${TEST_PORT:-8090}
RUN_DIR=$RUN_DIR bash scripts/stop.sh
rm -rf "$RUN_DIR" && mkdir -p "$RUN_DIR" && cp -r web "$RUN_DIR/web" && rm -f "$RUN_DIR/web/calriria.xml"
trap 'bash scripts/stop.sh' EXIT
WEB_ROOT="$RUN_DIR/web" bash scripts/start.sh
export TCMSV2_URL="http://127.0.0.1:$PORT" TCMSV2_DATA="$RUN_DIR/data/" TCMSV2_WEB="$RUN_DIR/web" MONO_IOMAP=all
runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
rm -f tests/results.xml
status=0
mono "$runner" tests/bin/Debug/net48/Tests.dll -noshadow -xml tests/results.xml || status=$?
passed=$(grep -o 'passed="[0-9]*"' tests/results.xml | head -1 | tr -dc 0-9)
failed=$(grep -o 'failed="[0-9]*"' tests/results.xml | head -1 | tr -dc 0-9)
echo "${passed:-0} passed, ${failed:-0} failed"
[ "$status" -eq 0 ] && [ "${passed:-0}" -gt 0 ]
