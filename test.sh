#!/usr/bin/env bash
# Builds the add-in, the stand-ins and the tests, then runs the tests under Mono on a virtual X display.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build tests/Tests.csproj -nologo -v q
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
output=$(mktemp)
home=$(mktemp -d)  # the registry that registration writes to lies under the home folder
trap 'rm -rf "$output" "$home"' EXIT
status=0
HOME="$home" MONO_IOMAP=all xvfb-run -a mono --debug "$runner" tests/bin/Debug/net48/Tests.dll -parallel none -noshadow | tee "$output" || status=$?
awk '/Total: .*Errors: .*Failed: .*Skipped:/ { gsub(",", ""); print $3 - $5 - $7 - $9 " passed, " $5 + $7 " failed, " $9 " skipped" }' "$output"
exit $status
