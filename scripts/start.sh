#!/usr/bin/env bash
# Starts PostgreSQL (keeping the database) and the program, which reads commands from standard input.
set -euo pipefail
cd "$(dirname "$0")/.."
bash scripts/db.sh > /dev/null
dotnet build example/Example.csproj -nologo -v q -clp:ErrorsOnly > /dev/null
exec mono example/bin/Debug/net48/Welririx.Billing.Example.exe
