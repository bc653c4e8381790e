#!/usr/bin/env bash
# Installs what the build and the tests need, builds everything and runs the tests under Mono.
set -euo pipefail
cd "$(dirname "$0")"
if ! { command -v mono && command -v xvfb-run && command -v xauth && ldconfig -p | grep -q libgdiplus; } >/dev/null; then
  SUDO=$(command -v sudo || true)
  $SUDO apt-get update
  $SUDO apt-get install -y mono-devel libgdiplus xvfb xauth
fi
mkdir -p stubs/bin
for c in stubs/*/*.c; do gcc -shared -fPIC -O2 -o "stubs/bin/lib$(basename "$c" .c).so" "$c"; done
dotnet build Cards.sln -c Debug
export MONO_IOMAP=all
xvfb-run -a mono tests/bin/Debug/net48/xunit.console.exe tests/bin/Debug/net48/Tests.dll -noappdomain "$@"
