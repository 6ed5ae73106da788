#!/bin/sh
# Stand-in for serial cables: builds ptyioctl.so and links pty pairs with socat,
# /dev/ttyUSB0 <-> /dev/ttyUSB1, /dev/ttyUSB2 <-> /dev/ttyUSB3, ... (N pairs, default 2).
# The programs open the even ends (they appear in SerialPort.GetPortNames), the device
# stand-ins the odd ends. Run the programs with LD_PRELOAD=<this folder>/ptyioctl.so.
dir=$(cd "$(dirname "$0")" && pwd)
[ -f "$dir/ptyioctl.so" ] || gcc -shared -fPIC -O2 -o "$dir/ptyioctl.so" "$dir/ptyioctl.c" -ldl || exit 1
n=${1:-2}
i=0
while [ $i -lt "$n" ]; do
    a=$((i * 2)); b=$((i * 2 + 1))
    if [ ! -e /dev/ttyUSB$a ]; then
        socat pty,raw,echo=0,link=/dev/ttyUSB$a pty,raw,echo=0,link=/dev/ttyUSB$b >/dev/null 2>&1 &
    fi
    i=$((i + 1))
done
i=0
while [ $i -lt 50 ] && [ ! -e /dev/ttyUSB$(( (n - 1) * 2 + 1 )) ]; do sleep 0.1; i=$((i + 1)); done
