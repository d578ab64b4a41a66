#!/usr/bin/env bash
# Starts the stand-in servers on loopback (on a copy of the sample data root) and the app against them.
# Usage: bash example/run.sh [data folder] [engine seconds]   (OFFLINE=1: no servers)
set -eu
cd "$(dirname "$0")/.."
dotnet build App.slnx -v q -nologo >/dev/null
data=${1:-$(mktemp -d)}
root=$(mktemp -d)
cp -r stubs/Server/data/. "$root"
export GAME_HOST=127.0.0.1 GAME_PORT=${GAME_PORT:-7101} http=http://127.0.0.1:${HTTP_PORT:-7102}
export PLATFORM_URL=$http POST_URL=$http/ RESOURCE_URL=$http/
if [ -z "${OFFLINE:-}" ]; then
  dotnet stubs/Server/bin/Debug/net10.0/Server.dll "$root" "$GAME_PORT" "${HTTP_PORT:-7102}" &
  trap 'kill $!' EXIT
  sleep 1
fi
dotnet example/bin/Debug/net10.0/Example.dll "$data" ${2:-}
