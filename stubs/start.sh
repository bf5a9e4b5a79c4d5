#!/usr/bin/env bash
# The start: builds, starts the content API stand-in in the background on 127.0.0.1, waits until it
# answers, runs the Player (scene hub, exe-demo, davinci or launched-app) with CONTENT_API_URL and
# http_proxy pointing at it, and stops the server when the Player ends. Commands are read from standard
# input. The user profile (HOME), where the hub writes HubData.txt for the apps it launches, is a folder
# of the Player's data folder.
set -euo pipefail
cd "$(dirname "$0")/.."
scene="${1:-hub}"
url="${CONTENT_API_URL:-http://127.0.0.1:5080}"
port="${url##*:}"
port="${port%%/*}"
data="${PLAYER_DATA:-$PWD/PlayerData}"
mkdir -p "$data/home"

dotnet build stubs/ContentApi/ContentApi.csproj --nologo -v q >&2
dotnet build stubs/Player/Player.csproj --nologo -v q >&2

log="$(mktemp -t contentapi.XXXXXX.log)"
dotnet stubs/ContentApi/bin/Debug/net10.0/ContentApi.dll --urls "$url" >"$log" 2>&1 &
server=$!
trap 'kill "$server" 2>/dev/null || true' EXIT
for _ in $(seq 100); do
    if (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; then
        break
    fi
    kill -0 "$server" 2>/dev/null || { cat "$log" >&2; exit 1; }
    sleep 0.2
done
echo "content API stand-in at $url (log: $log)" >&2

PLAYER_DATA="$data" HOME="$data/home" CONTENT_API_URL="$url" http_proxy="$url" no_proxy="127.0.0.1,localhost" \
    dotnet stubs/Player/bin/Debug/net10.0/Player.dll "$scene"
