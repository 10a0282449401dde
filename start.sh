#!/usr/bin/env bash
# Starts the server stand-in (with one coupon) and the game's start together; Ctrl+C stops both.
# Usage: ./start.sh [port] [extra Player arguments, e.g. --seconds 10]
set -euo pipefail
cd "$(dirname "$0")"
port="${1:-8080}"; shift || true
dotnet build stubs/GameServer -v q -nologo > /dev/null
dotnet build player -v q -nologo > /dev/null
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll "$port" --coupon ABCD-1234-EF &
server=$!
trap 'kill $server 2>/dev/null' EXIT
sleep 1
dotnet player/bin/Debug/net10.0/Player.dll "http://127.0.0.1:$port/" "$@"
