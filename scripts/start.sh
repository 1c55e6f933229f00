#!/bin/bash
# Starts the servers, then runs the app from its first screen into the main screen and walks it through each further
# pair as the next GPS fix: scripts/start.sh LATITUDE LONGITUDE [LATITUDE LONGITUDE ...]
set -euo pipefail
cd "$(dirname "${BASH_SOURCE[0]}")/.."
bash scripts/start-servers.sh >&2
[ -d node_modules/com.neuecc.unirx ] || npm ci --no-audit --no-fund >&2
source scripts/host-map.sh
exec dotnet run --project example/Example.csproj -- "$@"
