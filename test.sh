#!/usr/bin/env bash
# Builds everything and runs all tests on a clean checkout: installs the Debian packages that are
# missing, starts the program (start.sh), then runs the xunit tests in tests/ against it.
set -e
ROOT=$(cd "$(dirname "$0")" && pwd)
need=""
for p in mono-devel mono-fastcgi-server4 nginx-light postgresql libgdiplus; do
    dpkg -s "$p" >/dev/null 2>&1 || need="$need $p"
done
if [ -n "$need" ]; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y $need
fi
bash "$ROOT/start.sh"
dotnet test "$ROOT/tests" "$@"
