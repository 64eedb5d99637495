#!/usr/bin/env bash
# Starts a private PostgreSQL cluster on 127.0.0.1:55432 (data in .pgdata/, run as the postgres user) and
# creates the database "welririx" with src/Billing.sql and the stand-in platform's SQL when it is missing;
# with --fresh the database is made anew.
set -euo pipefail
cd "$(dirname "$0")/.."
PORT=55432
BIN=$(dirname "$(command -v pg_ctl || ls /usr/lib/postgresql/*/bin/pg_ctl | tail -n 1)")
DATA="$PWD/.pgdata"
run() { if [ "$(id -u)" = 0 ]; then su postgres -s /bin/bash -c "$*"; else bash -c "$*"; fi; }
# The postgres user must reach the data folder; where it cannot enter this checkout, /tmp holds it.
run "cd '$PWD'" 2> /dev/null || DATA="/tmp/welririx-pgdata-$(echo "$PWD" | md5sum | cut -c1-8)"
if [ ! -f "$DATA/PG_VERSION" ]; then
	mkdir -p "$DATA"
	[ "$(id -u)" = 0 ] && chown postgres "$DATA"
	run "'$BIN/initdb' -D '$DATA' -U postgres -A trust" > /dev/null
fi
if ! run "'$BIN/pg_ctl' -D '$DATA' status" > /dev/null 2>&1; then
	run "'$BIN/pg_ctl' -D '$DATA' -l '$DATA/server.log' -o \"-p $PORT -k /tmp -c listen_addresses=127.0.0.1\" -w start" > /dev/null
fi
export PGOPTIONS="--client-min-messages=warning"
PSQL="psql -q -h 127.0.0.1 -p $PORT -U postgres -v ON_ERROR_STOP=1"
[ "${1:-}" = "--fresh" ] && $PSQL -d postgres -c "DROP DATABASE IF EXISTS welririx"
if [ -z "$($PSQL -d postgres -tAc "SELECT 1 FROM pg_database WHERE datname = 'welririx'")" ]; then
	$PSQL -d postgres -c "CREATE DATABASE welririx"
	$PSQL -d welririx -f src/Billing.sql -f stubs/Welririx/Welririx.sql
fi
echo "PostgreSQL is up on 127.0.0.1:$PORT, database welririx"
