#!/usr/bin/env bash
# Stand-in for the app's backend (CoreConfig.API_URL): starts it, then the phone stand-in
# (stubs/AndroidHost) pointed at it through EVTEREX_API_URL; the server stops with the phone.
#   stubs/ApiServer/run-with-phone.sh [phone arguments, e.g. --data DIR]
# API_PORT (5080), API_DATA (stubs/ApiServer/ApiServer.data.json) and API_LOG
# (stubs/ApiServer/ApiServer.log) change the server's port, data file and log.
set -euo pipefail
cd "$(dirname "$0")/../.."
PORT="${API_PORT:-5080}"
LOG="${API_LOG:-stubs/ApiServer/ApiServer.log}"
DATA_ARGS=()
if [ -n "${API_DATA:-}" ]; then DATA_ARGS=(--data "$API_DATA"); fi

dotnet build stubs/ApiServer/ApiServer.csproj -nologo -v q >/dev/null
dotnet stubs/ApiServer/bin/Debug/net10.0/ApiServer.dll --port "$PORT" "${DATA_ARGS[@]}" >>"$LOG" 2>&1 &
SERVER_PID=$!
trap 'kill "$SERVER_PID" 2>/dev/null || true' EXIT

for _ in $(seq 1 100); do
    if (exec 3<>"/dev/tcp/127.0.0.1/$PORT") 2>/dev/null; then break; fi
    if ! kill -0 "$SERVER_PID" 2>/dev/null; then echo "ApiServer did not start, see $LOG" >&2; exit 1; fi
    sleep 0.1
done

EVTEREX_API_URL="http://127.0.0.1:$PORT/" dotnet run --project stubs/AndroidHost -- "$@"
