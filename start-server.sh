#!/bin/bash
# Starts the server side on loopback, each service in its own process group, logs and data in
# ./run (the services' configs name the data folder "Data", relative to it):
#   management service (003, WCF from port 59020), build service (010, remoting port 59030),
#   an SMTP sink (port 2525) and the update-site stand-in (port 59040).
# "./start-server.sh stop" stops them.
set -e
ROOT="$(cd "$(dirname "$0")" && pwd)"
RUN="$ROOT/run"
BIN=bin/Debug/net48
mkdir -p "$RUN/Data"
cd "$RUN"

stop() {
    for pidfile in "$RUN"/*.pid; do
        [ -f "$pidfile" ] || continue
        kill -- "-$(cat "$pidfile")" 2>/dev/null || true
        rm -f "$pidfile"
    done
}

# start NAME PORT EXE ARGS...: runs EXE under mono with stdin held open, waits for PORT.
start() {
    local name=$1 port=$2; shift 2
    setsid bash -c 'sleep infinity | exec mono "$@"' _ "$@" > "$RUN/$name.log" 2>&1 &
    echo $! > "$RUN/$name.pid"
    for _ in $(seq 60); do
        (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null && return 0
        sleep 1
    done
    echo "$name did not start; see $RUN/$name.log" >&2
    return 1
}

if [ "$1" = stop ]; then stop; exit 0; fi
stop
start management 59020 "$ROOT/003_SolviRiaFinalBuilderServerManage/$BIN/SolviRia.FinalBuilderServer.Management.Service.exe" -console
# SMTP sink (messages printed to smtp.log) and the update-site stand-in the build service's UpdateURL names.
setsid python3 -u -W ignore -m smtpd -n -c DebuggingServer 127.0.0.1:2525 > "$RUN/smtp.log" 2>&1 &
echo $! > "$RUN/smtp.pid"
setsid python3 -m http.server 59040 --bind 127.0.0.1 --directory "$ROOT/stubs/UpdateSite" > "$RUN/updates.log" 2>&1 &
echo $! > "$RUN/updates.pid"
start build 59030 "$ROOT/010_SolviRiaFinalBuilderServerBuildS/$BIN/SolviRia.FinalBuilderServer.BuildService.exe" -console
echo "Server side running; logs in $RUN"
