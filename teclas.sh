#!/bin/sh
# ./teclas.sh test   builds everything and runs all tests under Xvfb.
# ./teclas.sh start  builds and starts the Configurator under Mono on $DISPLAY (default :99, an
#                    Xvfb started here when none answers there).
# Both build the Windows stand-ins of stubs/windows and put them on PATH and LD_LIBRARY_PATH.
set -e
cd "$(dirname "$0")"
stubs="$PWD/stubs/windows"
gcc -shared -fPIC -o "$stubs/libuser32.so" "$stubs/windows.c"
cp "$stubs/libuser32.so" "$stubs/libpowrprof.so"
export PATH="$stubs:$PATH" LD_LIBRARY_PATH="$stubs${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"
case "$1" in
  test)
    exec xvfb-run -a -s "-screen 0 1280x800x24" dotnet test Teclas.slnx ;;
  start)
    dotnet build Teclas.Configurator/Teclas.Configurator.csproj
    export DISPLAY="${DISPLAY:-:99}"
    if ! xdpyinfo >/dev/null 2>&1; then
      Xvfb "$DISPLAY" -screen 0 1280x800x24 >/dev/null 2>&1 &
      sleep 1
    fi
    exec mono Teclas.Configurator/bin/Debug/net48/Teclas.Configurator.exe ;;
  *)
    echo "usage: $0 test|start" >&2
    exit 2 ;;
esac
