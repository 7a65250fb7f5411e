#!/usr/bin/env bash
# Starts the score server stand-in on 127.0.0.1:5080, then the game's example; arguments go to the
# example ("test" adds the test objects). Commands are read from standard input.
set -e
cd "$(dirname "$0")"
dotnet build stubs/ScoreServer -v q -nologo > /dev/null
dotnet build example -v q -nologo > /dev/null
dotnet run --no-build --project stubs/ScoreServer -- --urls http://127.0.0.1:5080 > /dev/null &
server=$!
trap 'kill $server' EXIT
for _ in $(seq 50); do (exec 3<> /dev/tcp/127.0.0.1/5080) 2> /dev/null && break; sleep 0.2; done
SCORE_URL=http://127.0.0.1:5080/ dotnet run --no-build --project example -- "$@"
