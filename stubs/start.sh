#!/usr/bin/env bash
# IIS stand-in, the start command: builds the app and the SQL Server stand-in, then runs
# the stand-in (its SQLite file is $ALUNOS_DB, else .run/Alunos_Discalculia.db),
# fastcgi-mono-server4 on src/ and nginx on http://127.0.0.1:8080/ until Ctrl-C.
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
cd "$root"
mkdir -p .run
dotnet build -nologo -v q src
dotnet build -nologo -v q stubs/SqlServer

trap 'kill $(jobs -p) 2>/dev/null; wait' EXIT
trap 'exit 130' INT TERM
dotnet stubs/SqlServer/bin/SqlServer.dll "${ALUNOS_DB:-.run/Alunos_Discalculia.db}" src/App_Data/Alunos_Discalculia.sql &
fastcgi-mono-server4 /applications=/:"$root/src/" /socket=tcp:127.0.0.1:9000 &
nginx -p "$root/" -c stubs/nginx.conf &
wait -n
