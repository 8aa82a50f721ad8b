#!/usr/bin/env bash
# Starts the membership server stand-in and the app on the phone stand-in; stops the server after.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build ZalraVex.sln -v q -nologo > /dev/null
dotnet stubs/MembershipServer/bin/Debug/net10.0/MembershipServer.dll --urls http://127.0.0.1:5080 > membership-server.log 2>&1 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
sleep 2
ZALRAVEX_SERVER_URL=http://127.0.0.1:5080 dotnet stubs/Phone/bin/Debug/net10.0/Phone.dll
