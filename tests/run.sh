#!/usr/bin/env bash
# Builds the game and the tests, runs them with xunit's console runner under Mono and prints
# the closing line "N passed, N failed".
set -uo pipefail
cd "$(dirname "$0")"
dotnet build Tests.csproj -nologo -v q || exit 1
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe"
mono "$runner" bin/Debug/net48/Tests.dll -parallel none "$@" | tee /tmp/xunit.out
rc=${PIPESTATUS[0]}
line=$(grep -E "Total: [0-9]+" /tmp/xunit.out | tail -1)
total=$(sed -E 's/.*Total: ([0-9]+).*/\1/' <<<"$line"); failed=$(sed -E 's/.*Failed: ([0-9]+).*/\1/' <<<"$line")
errors=$(sed -E 's/.*Errors: ([0-9]+).*/\1/' <<<"$line")
echo "$((total - failed)) passed, $((failed + errors)) failed"
exit $rc
