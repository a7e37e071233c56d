#!/usr/bin/env bash
# Used by the SystemQuery stand-in (stubs/SystemQuery) and CI: installs Debian's PostgreSQL if missing,
# starts its cluster and creates the role and database the stand-in's App.config names (idempotent).
# Usage: bash setup-postgres.sh [user] [password] [database]   (defaults: idc idc idc)
set -e
DBUSER="${1:-idc}"; DBPASS="${2:-idc}"; DBNAME="${3:-idc}"
SUDO=""; [ "$(id -u)" = 0 ] || SUDO=sudo
if ! command -v pg_lsclusters >/dev/null || [ -z "$(pg_lsclusters -h 2>/dev/null)" ]; then
    $SUDO env DEBIAN_FRONTEND=noninteractive apt-get install -y postgresql
fi
read -r VER CLUSTER _ <<< "$(pg_lsclusters -h | head -n 1)"
$SUDO pg_ctlcluster "$VER" "$CLUSTER" start 2>/dev/null || true
AS_PG="runuser -u postgres --"; [ "$(id -u)" = 0 ] || AS_PG="sudo -u postgres"
pg() { $AS_PG psql -v ON_ERROR_STOP=1 -tAc "$1"; }
for i in $(seq 1 30); do pg "select 1" >/dev/null 2>&1 && break; sleep 1; done
[ "$(pg "select 1 from pg_roles where rolname='$DBUSER'")" = 1 ] || pg "create role \"$DBUSER\" login password '$DBPASS'"
[ "$(pg "select 1 from pg_database where datname='$DBNAME'")" = 1 ] || pg "create database \"$DBNAME\" owner \"$DBUSER\""
echo "PostgreSQL $VER/$CLUSTER running; role $DBUSER, database $DBNAME"
