#!/usr/bin/env bash
# Builds everything and runs the tests under Mono and Xvfb, with the stand-ins of stubs/ ready:
# the pty ioctl library (each test makes its own pty pair), and the cmd.exe stand-in on PATH.
set -uo pipefail
cd "$(dirname "$0")"
gcc -shared -fPIC -O2 -o stubs/serial/ptyioctl.so stubs/serial/ptyioctl.c -ldl || exit 1
export MONO_IOMAP=all
export PATH="$PWD/stubs:$PATH"
dotnet build Tools.sln || exit 1
out=$(mktemp)
LD_PRELOAD="$PWD/stubs/serial/ptyioctl.so" xvfb-run -a dotnet test tests/Tests.csproj --no-build | tee "$out"
rc=${PIPESTATUS[0]}
sed -n 's/.*Failed: *\([0-9]*\), Passed: *\([0-9]*\), Skipped: *\([0-9]*\).*/\2 passed, \1 failed, \3 skipped/p' "$out"
rm -f "$out"
exit "$rc"
