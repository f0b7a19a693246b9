#!/usr/bin/env bash
# The start: builds, packs the stand-in game as zlib(gzip(GameBase.dll)), serves stubs/server on
# 127.0.0.1:8000 (stand-in game server) and runs the stand-in player; the server stops when the player ends.
set -e
cd "$(dirname "$0")/.."
dotnet build stubs/GameBase -v q -nologo
dotnet build stubs/UnityPlayer -v q -nologo
plugins=stubs/server/res/assetbundles/share_data/plugins
mkdir -p $plugins
python3 -c 'import sys, gzip, zlib; sys.stdout.buffer.write(zlib.compress(gzip.compress(open(sys.argv[1], "rb").read())))' \
    stubs/GameBase/bin/Debug/net10.0/GameBase.dll > $plugins/GameBase.dll.gz
python3 -m http.server 8000 --bind 127.0.0.1 --directory stubs/server > /dev/null 2>&1 &
server=$!
trap 'kill $server' EXIT
until (echo > /dev/tcp/127.0.0.1/8000) 2> /dev/null; do sleep 0.1; done
dotnet stubs/UnityPlayer/bin/Debug/net10.0/UnityPlayer.dll "$@"
