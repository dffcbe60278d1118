#!/usr/bin/env bash
# Builds WiFiOTA and the stand-ins in stubs/ into out/, ready to be copied to a Windows PC.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build src/WiFiOTA/WiFiOTA.csproj -c Release -o out
dotnet build stubs/WiFiPair/WiFiPair.csproj -c Release -o out
i686-w64-mingw32-gcc -shared -O2 -Wall -o out/OTA_Update.dll stubs/OTA_Update/OTA_Update.c \
    -Wl,--kill-at -static-libgcc -lole32
cp stubs/OTA_Update/Devices.txt stubs/OTA_Update/Firmware.bin out/
