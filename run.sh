#!/usr/bin/env bash
# Builds QuanoVia and serves it on loopback: the SQL Server stand-in (port 1433), fastcgi-mono-server4
# (port 9000) and nginx (http://127.0.0.1:8080/Service1.asmx); all three stop when this script ends.
#   ./run.sh [catalog.sql ...]  serves DTDB from data/DTDB.db, running the .sql files named first, until Ctrl-C
#   ./run.sh test               serves a new DTDB holding tests/catalog.sql, runs the tests and stops
set -e
cd "$(dirname "$0")"
dotnet build src/QuanoVia.csproj
dotnet build -c Release stubs/SqlServer
mode=$1
if [ "$mode" = test ]; then
	db=$(mktemp -d)/DTDB.db
	set -- tests/catalog.sql
else
	mkdir -p data
	db=data/DTDB.db
fi
trap 'kill $(jobs -p) 2>/dev/null; wait' EXIT
dotnet stubs/SqlServer/bin/Release/net10.0/SqlServer.dll "$db" 1433 "$@" &
fastcgi-mono-server4 /applications=/:"$PWD/src" /socket=tcp:127.0.0.1:9000 &
nginx -p "$PWD/" -c host/nginx.conf -e stderr &
for i in $(seq 60); do
	curl -sfo /dev/null http://127.0.0.1:8080/Service1.asmx && break
	sleep 1
done
if [ "$mode" = test ]; then
	DTDB=$db dotnet test tests/QuanoVia.Tests
else
	echo "Serving http://127.0.0.1:8080/Service1.asmx (Ctrl-C stops it)"
	wait
fi
