#!/usr/bin/env bash
# Starts the program here with the stand-ins it needs: the NetSoul server stand-in on
# 127.0.0.1:4242 and the web services stand-in, which the program reaches through http_proxy.
# Extra programs (other logins) need only their own HOME, see README.md.
set -e
cd "$(dirname "$0")/.."
dotnet build NetSoul.slnx
mono stubs/NetSoulServer/bin/Debug/net48/NetSoulServer.exe 4242 & server=$!
mono stubs/WebServices/bin/Debug/net48/WebServices.exe 8080 & web=$!
trap 'kill $server $web' EXIT
cd NetSoul/bin/Debug/net48
LANG=C.UTF-8 MONO_IOMAP=all http_proxy=http://127.0.0.1:8080 mono NetSoul.exe
