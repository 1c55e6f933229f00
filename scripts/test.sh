#!/bin/bash
# Starts the servers, installs the npm packages, builds everything and runs the tests.
set -euo pipefail
cd "$(dirname "${BASH_SOURCE[0]}")/.."
bash scripts/start-servers.sh
npm ci --no-audit --no-fund
source scripts/host-map.sh
dotnet test tests/Tests.csproj
