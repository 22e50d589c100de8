#!/usr/bin/env bash
# Starts the stand-in Outlook with the add-in, one account and store for each address given.
# Commands are typed on standard input ("help" lists them); dialogs open on the X display
# (a virtual one where DISPLAY is not set).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build stubs/Host/Host.csproj -nologo -v q > /dev/null
host=(mono stubs/Host/bin/Debug/net48/Host.exe SecureMail.dll "$@")
if [ -z "${DISPLAY:-}" ]; then host=(xvfb-run -a "${host[@]}"); fi
MONO_IOMAP=all exec "${host[@]}"
