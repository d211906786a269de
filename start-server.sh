#!/bin/bash
# Starts the server side on loopback, each service in its own process group, logs and data in
# ./run (the services' configs name the data folder "Data", relative to it):
#   management service (003, WCF from port 59020), log service stand-in (named pipes
#   FBServer7.Log/FBServer7.Nexus), build service (010, remoting port 59030), which runs the FBCMD
#   stand-in from the folder registered in ./run/registry (MONO_REGISTRY_PATH), the
#   web site (005) in Mono's FastCGI server (port 59040) behind nginx (http://127.0.0.1:8080/),
#   an SMTP sink (port 2525) and the update-site stand-in (port 59050).
#   The named pipes live in ./run/tmp (TMPDIR), so checkouts running side by side keep to their own.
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

# start NAME READY COMMAND ARGS...: runs COMMAND with stdin held open, waits until READY
# (a port, or else a text in its log).
start() {
    local name=$1 ready=$2; shift 2
    setsid bash -c 'sleep infinity | exec "$@"' _ "$@" > "$RUN/$name.log" 2>&1 &
    echo $! > "$RUN/$name.pid"
    for _ in $(seq 60); do
        if [[ $ready =~ ^[0-9]+$ ]]; then
            (exec 3<>"/dev/tcp/127.0.0.1/$ready") 2>/dev/null && return 0
        else
            grep -q "$ready" "$RUN/$name.log" && return 0
        fi
        sleep 1
    done
    echo "$name did not start; see $RUN/$name.log" >&2
    return 1
}

if [ "$1" = stop ]; then stop; exit 0; fi
stop
start management 59020 mono "$ROOT/SolviRia.FinalBuilderServer.Management.Service/$BIN/SolviRia.FinalBuilderServer.Management.Service.exe" -console
export TMPDIR="$RUN/tmp"
mkdir -p "$TMPDIR"
start log "listening" mono "$ROOT/stubs/LogService/$BIN/LogService.exe"
# The key the build service reads for the build tool's folder, in Mono's file registry.
export MONO_REGISTRY_PATH="$RUN/registry"
KEY="$MONO_REGISTRY_PATH/LocalMachine/software/rentarel/finalbuilder/7.0"
mkdir -p "$KEY"
printf '<values>\n<value name="Directory"\ntype="string">%s</value>\n</values>\n' "$ROOT/stubs/FBCMD/$BIN" > "$KEY/values.xml"
# SMTP sink (messages printed to smtp.log) and the update-site stand-in the build service's UpdateURL names.
start smtp 2525 python3 -u -W ignore -m smtpd -n -c DebuggingServer 127.0.0.1:2525
start updates 59050 python3 -m http.server 59050 --bind 127.0.0.1 --directory "$ROOT/stubs/UpdateSite"
# Version-control clients the triggers find (stand-ins, Git, Mono registry keys), Perforce depot and
# SourceSafe database under ./run; Breezy loads the stand-in of its XML log plug-in.
"$ROOT/stubs/VersionControlClients/setup.sh" "$RUN"
export P4ROOT="$RUN/repos/perforce" BRZ_PLUGIN_PATH="$ROOT/stubs/BzrXmlOutput"
start build 59030 mono "$ROOT/SolviRia.FinalBuilderServer.BuildService/$BIN/SolviRia.FinalBuilderServer.BuildService.exe" -console
start web 59040 fastcgi-mono-server4 --applications=/:"$ROOT/SolviRia.FinalBuilderServer.Web/src" --socket=tcp:127.0.0.1:59040
mkdir -p "$RUN/nginx"
start nginx 8080 nginx -p "$RUN" -e "$RUN/nginx/error.log" -c "$ROOT/SolviRia.FinalBuilderServer.Web/nginx.conf" -g "daemon off;"
echo "Server side running (web site: http://127.0.0.1:8080/); logs in $RUN"
