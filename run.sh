#!/usr/bin/env bash
# bash run.sh db | test | example MAKH
# Installs Mono when it is missing, starts the local PostgreSQL (127.0.0.1:5433) with src/schema.sql
# loaded, then runs the tests or the example. Starting again leaves a running server and its rows alone.
set -euo pipefail
cd "$(dirname "$0")"
command -v mono >/dev/null || { apt-get update && apt-get install -y mono-complete; }
pg=/usr/lib/postgresql/15/bin data=/var/tmp/commondata-pg port=5433
if ! "$pg/pg_isready" -q -h 127.0.0.1 -p $port; then
  mkdir -p $data && chown postgres $data
  rm -f $data/postmaster.pid /tmp/.s.PGSQL.$port.lock  # left by a server that was killed
  [ -f $data/PG_VERSION ] || runuser -u postgres -- "$pg/initdb" -A trust -U postgres -D $data >/dev/null
  runuser -u postgres -- "$pg/pg_ctl" -w -D $data -l $data/log -o "-h 127.0.0.1 -p $port -k /tmp" start >/dev/null
fi
psql="env PGOPTIONS=-cclient_min_messages=warning psql -q -v ON_ERROR_STOP=1 -h 127.0.0.1 -p $port -U postgres"
[ "$($psql -tAc "SELECT 1 FROM pg_database WHERE datname = 'commondata'")" = 1 ] || $psql -c "CREATE DATABASE commondata"
$psql -d commondata -f src/schema.sql
case "${1:-}" in
  db) ;;
  test) dotnet test tests ;;
  example) build=$(dotnet build -v q -nologo example) || { echo "$build"; exit 1; }
    mono example/bin/Debug/net48/Example.exe "${2:?customer code (MaKH)}" ;;
  *) echo "usage: bash run.sh db | test | example MAKH" >&2; exit 2 ;;
esac
