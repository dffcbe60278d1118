#!/usr/bin/env bash
# Builds WiFiOTA into out/, ready to be copied to a Windows PC.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build src/WiFiOTA/WiFiOTA.csproj -c Release -o out
