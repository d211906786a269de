#!/bin/bash
# Lays out the version-control clients the triggers look for, under the folder $1 (the start
# script's run folder or the tests' data folder), as an install on Windows would:
#   $1/tools       the client stand-ins under each client's name, and Git for the Git trigger's
#                  "<InstallDirectory>\bin\git.exe" with InstallDirectory = $1/tools/git;
#   $1/registry    Mono's file registry (run the build service with MONO_REGISTRY_PATH=$1/registry)
#                  with the keys the triggers read to find p4, accurev, stcmd, sscm, vault and ss;
#   $1/repos       an empty Perforce depot root (perforce, for P4ROOT) and SourceSafe database
#                  (sourcesafe, the registry's current database).
set -e
RUN="$(cd "$1" && pwd)"
EXE="$(cd "$(dirname "$0")" && pwd)/bin/Debug/net48/VersionControlClients.exe"
TOOLS="$RUN/tools"
mkdir -p "$TOOLS/accurev" "$RUN/repos/perforce" "$RUN/repos/sourcesafe/data"
touch "$RUN/repos/sourcesafe/srcsafe.ini"
for name in p4 accurev STCMD sscm vault cm ss; do cp "$EXE" "$TOOLS/$name.exe"; done
# Windows-style relative names are single file names here.
cp "$EXE" "$TOOLS/accurev/bin\\Accurev.exe"
ln -sf "$(command -v git)" "$TOOLS/git\\bin\\git.exe"

key() {
    local dir="$RUN/registry/LocalMachine/software/$1"; shift
    mkdir -p "$dir"
    { echo "<values>"; while [ $# -gt 0 ]; do echo "<value name=\"$1\" type=\"string\">$2</value>"; shift 2; done; echo "</values>"; } > "$dir/values.xml"
}
key "microsoft/windows/currentversion/app paths/p4.exe" "" "$TOOLS/p4.exe"
key accurev CurrentVersion 'SOFTWARE\Accurev\7.0'
key accurev/7.0 InstallPath "$TOOLS/accurev"
key borland/starteam/12.0 Path "$TOOLS/STCMD.exe"
key "seapine software/surround scm" Directory "$TOOLS"
key "sourcegear/vault client" InstallDir "$TOOLS"
key microsoft/sourcesafe SCCServerPath "$TOOLS/ssscc.dll" "Current Database" "$RUN/repos/sourcesafe"
