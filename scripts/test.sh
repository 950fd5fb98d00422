#!/usr/bin/env bash
# Installs what is missing, builds, runs every test under Mono and prints "N passed, N failed".
set -e
cd "$(dirname "$0")/.."
bash scripts/install.sh
dotnet build tests/Tests.csproj -nologo -v q
export MONO_IOMAP=all
runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
rm -f tests/results.xml
status=0
mono "$runner" tests/bin/Debug/net48/Tests.dll -noshadow -xml tests/results.xml || status=$?
passed=$(grep -o 'passed="[0-9]*"' tests/results.xml | head -1 | tr -dc 0-9)
failed=$(grep -o 'failed="[0-9]*"' tests/results.xml | head -1 | tr -dc 0-9)
echo "${passed:-0} passed, ${failed:-0} failed"
[ "$status" -eq 0 ] && [ "${passed:-0}" -gt 0 ]
