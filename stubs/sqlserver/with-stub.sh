#!/usr/bin/env bash
# Runs a command while the SQL Server stand-in listens on a free port of 127.0.0.1 with a temporary
# data folder: the command finds the port in SQLSERVER_STUB_PORT (server name 127.0.0.1,<port>).
# The stand-in is stopped and its folder removed afterwards; the command's exit status is kept.
dir=$(mktemp -d)
dotnet "$(dirname "$0")/bin/SqlServerStub.dll" 0 "$dir" > "$dir/log" 2>&1 &
pid=$!
for i in $(seq 100); do [ -s "$dir/port" ] && break; sleep 0.1; done
if [ ! -s "$dir/port" ]; then cat "$dir/log"; kill $pid; rm -rf "$dir"; exit 1; fi
SQLSERVER_STUB_PORT=$(cat "$dir/port") "$@"
status=$?
kill $pid; wait $pid 2>/dev/null
rm -rf "$dir"
exit $status
