#!/bin/sh
# Builds the eBridgeLauncher stand-in and the kernel32 shim of 049 (GarvaNix) into stubs/EBridgeLauncher/bin and bin/.
set -e
cd "$(dirname "$0")"
mkdir -p bin
gcc -shared -fPIC -O2 -o bin/libEBridgeLauncher.so ebridge.c -ldl
gcc -shared -fPIC -O2 -o bin/libkernel32shim.so kernel32.c -ldl
if [ -d ../../bin ]; then cp bin/libEBridgeLauncher.so bin/libkernel32shim.so ../../bin/; fi
