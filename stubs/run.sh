#!/usr/bin/env bash
# Starts the server stand-in and the device stand-in with the app; typed commands drive the app (see README).
set -euo pipefail
cd "$(dirname "$0")/.."
PORT="${PORT:-8888}"
dotnet build stubs/Device/Device.csproj -nologo -v q >&2
dotnet build stubs/TalsalorServer/TalsalorServer.csproj -nologo -v q >&2
dotnet stubs/TalsalorServer/bin/Debug/net10.0/TalsalorServer.dll --port "$PORT" --seed stubs/TalsalorServer/seed.json --store "${TALSALOR_SERVER_DATA:-$HOME/.talsalor-server.json}" > "${SERVER_LOG:-/tmp/talsalor-server.log}" 2>&1 &
SERVER=$!
trap 'kill $SERVER 2>/dev/null' EXIT
sleep 1
export HTTPS_PROXY="http://127.0.0.1:$PORT" HTTP_PROXY="http://127.0.0.1:$PORT"
export SSL_CERT_FILE="$PWD/stubs/TalsalorServer/cert.pem"
export TALSALOR_DATA="${TALSALOR_DATA:-$HOME/.talsalor-data}"
dotnet stubs/Device/bin/Debug/net10.0/Talsalor.Device.dll
