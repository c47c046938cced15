#!/usr/bin/env bash
# Builds everything (the native stand-ins with cmake, then the .NET solution) and runs the tests.
set -euo pipefail
cd "$(dirname "$0")"
if [ -f stubs/CMakeLists.txt ]; then
  cmake -S stubs -B build/native -DCMAKE_BUILD_TYPE=Release >/dev/null
  cmake --build build/native -j 2
fi
dotnet test QuareRia.sln "$@"
