#!/bin/sh
# Builds the pty modem-line stand-in into stubs/PtyShim/bin/libptyshim.so; does nothing when it is up to date.
cd "$(dirname "$0")" || exit 1
[ bin/libptyshim.so -nt ptyshim.c ] && exit 0
mkdir -p bin && gcc -shared -fPIC -O2 -o bin/libptyshim.so ptyshim.c -ldl
