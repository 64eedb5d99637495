#!/usr/bin/env bash
# Builds everything, starts PostgreSQL with a fresh database and runs the xunit tests under Mono.
set -euo pipefail
cd "$(dirname "$0")/.."
bash scripts/db.sh --fresh
dotnet build example/Example.csproj -nologo -v q -clp:ErrorsOnly
dotnet build tests/Welririx.Billing.Tests.csproj -nologo -v q -clp:ErrorsOnly
RUNNER="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
set +e
mono "$RUNNER" tests/bin/Debug/net48/Welririx.Billing.Tests.dll -noshadow -nocolor | tee tests/bin/xunit.log
status=${PIPESTATUS[0]}
set -e
# The plain closing line: "N passed, N failed".
sed -nE 's/.*Total: ([0-9]+), Errors: ([0-9]+), Failed: ([0-9]+), Skipped: ([0-9]+).*/\1 \2 \3 \4/p' tests/bin/xunit.log \
	| awk '{ printf "%d passed, %d failed, %d skipped\n", $1 - $2 - $3 - $4, $2 + $3, $4 }'
exit "$status"
