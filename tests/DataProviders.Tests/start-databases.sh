#!/bin/bash
# Starts the database servers that DataProviders.Tests use, on 127.0.0.1 only (run as root; idempotent; silent on success).
# PostgreSQL: a private cluster on port 54329, role quaneren/quaneren (password login), data in /var/tmp/quaneren-pg.
set -eu

PG_PORT=54329
PG_DATA=/var/tmp/quaneren-pg

if ! ls /usr/lib/postgresql/*/bin/initdb >/dev/null 2>&1; then
	apt-get update -qq >/dev/null
	DEBIAN_FRONTEND=noninteractive apt-get install -y -qq postgresql >/dev/null
fi
PG_BIN=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -1)
as_pg() { runuser -u postgres -- "$@"; }

if [ ! -f "$PG_DATA/PG_VERSION" ]; then
	rm -rf "$PG_DATA"
	install -d -o postgres -g postgres -m 700 "$PG_DATA"
	as_pg "$PG_BIN/initdb" -D "$PG_DATA" -U postgres -E UTF8 --locale=C.UTF-8 \
		--auth-local=peer --auth-host=scram-sha-256 >/dev/null
fi
# the test assemblies run side by side, each with its services' connection pools: 100 connections are too few
PG_OPTS="-p $PG_PORT -c listen_addresses=127.0.0.1 -c max_connections=400 -k $PG_DATA"
if ! as_pg "$PG_BIN/pg_ctl" -D "$PG_DATA" status >/dev/null 2>&1; then
	as_pg "$PG_BIN/pg_ctl" -D "$PG_DATA" -l "$PG_DATA/server.log" -w -o "$PG_OPTS" start >/dev/null
elif [ "$(as_pg "$PG_BIN/psql" -h "$PG_DATA" -p $PG_PORT -U postgres -d postgres -qAtc 'SHOW max_connections')" -lt 400 ]; then
	as_pg "$PG_BIN/pg_ctl" -D "$PG_DATA" -l "$PG_DATA/server.log" -w -m fast -o "$PG_OPTS" restart >/dev/null
fi
as_pg "$PG_BIN/psql" -h "$PG_DATA" -p $PG_PORT -U postgres -d postgres -qAt -v ON_ERROR_STOP=1 >/dev/null <<'SQL'
DO $$ BEGIN
	IF NOT EXISTS (SELECT 1 FROM pg_roles WHERE rolname = 'quaneren') THEN
		CREATE ROLE quaneren LOGIN CREATEDB PASSWORD 'quaneren';
	END IF;
END $$;
-- DROP DATABASE ... WITH (FORCE) of a test database also ends an autovacuum worker busy in it.
GRANT pg_signal_backend TO quaneren;
SQL
