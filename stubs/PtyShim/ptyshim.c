/*
 * Stand-in for the modem lines of a real serial port (DTR, RTS, CTS, DSR, CD), for drivers that
 * open a pseudo-terminal in place of COMn.
 *
 * A Linux pseudo-terminal has no modem lines: the kernel answers the modem-line ioctls
 * (TIOCMGET, TIOCMBIS, TIOCMBIC, TIOCMSET) with ENOTTY, and Mono's SerialPort, which always sets
 * DTR on open, then fails to open the port. Preloaded (LD_PRELOAD=.../libptyshim.so), this library
 * makes those ioctls succeed where the kernel refuses them: setting a line does nothing, reading
 * them gives DTR, RTS, CTS, DSR and CD all on. Every other ioctl, and these on a real port, go to
 * the C library unchanged.
 *
 * Build: stubs/PtyShim/build.sh (gcc -shared -fPIC -o bin/libptyshim.so ptyshim.c -ldl).
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <termios.h>

int ioctl(int fd, unsigned long request, ...) {
  static int (*real)(int, unsigned long, ...) = 0;
  va_list ap; va_start(ap, request); void *arg = va_arg(ap, void *); va_end(ap);
  if (!real) real = dlsym(RTLD_NEXT, "ioctl");
  int r = real(fd, request, arg);
  if (r == -1 && errno == ENOTTY) {
    if (request == TIOCMGET) { *(int *)arg = TIOCM_DTR | TIOCM_RTS | TIOCM_CTS | TIOCM_DSR | TIOCM_CAR; return 0; }
    if (request == TIOCMBIS || request == TIOCMBIC || request == TIOCMSET) return 0;
  }
  return r;
}
