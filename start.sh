#!/usr/bin/env bash
# Starts a program with the stand-ins it needs:  bash start.sh DormeVan | Aport212PrdTool
# Build first (bash test.sh, or dotnet build Tools.sln). Runs as root: the program and its device
# stand-ins run inside a network namespace of their own (10.77.0.1 on one end of a veth pair,
# plus loopback), so the programs' broadcasts never leave this machine. Without a display, Xvfb is used.
set -u
cd "$(dirname "$0")"
root=$PWD
prog=${1:-DormeVan}
ns=devlab
ip netns add $ns 2>/dev/null
ip -n $ns link set lo up
ip -n $ns link add lab0 type veth peer name lab1 2>/dev/null
ip -n $ns addr replace 10.77.0.1/24 dev lab0
ip -n $ns link set lab0 up
ip -n $ns link set lab1 up
ip -n $ns route replace default dev lab0
stubs/serial/ports.sh 2 || exit 1
inns="ip netns exec $ns"
x=""
[ -n "${DISPLAY:-}" ] || x="xvfb-run -a"
pids=""
trap 'kill $pids 2>/dev/null' EXIT
case "$prog" in
DormeVan)
    mkdir -p /tmp/devlab-tftp
    $inns python3 stubs/device/device.py --ip 10.77.0.1 --bind 0.0.0.0 --tftp-dir /tmp/devlab-tftp \
        --serial /dev/ttyUSB1 --serial-mode rtu &
    pids="$pids $!"
    dir=DormeVan/bin/Debug/net48
    ;;
Aport212PrdTool)
    $inns python3 stubs/serial_device/serial_device.py --port /dev/ttyUSB1 \
        --eeprom Aport212PrdTool/images/Aport212_user_eedata.bin &
    pids="$pids $!"
    dir=Aport212PrdTool/bin/Debug/net48
    ;;
*)
    echo "usage: start.sh DormeVan | Aport212PrdTool" >&2
    exit 2
    ;;
esac
cd "$dir" || exit 1
$inns env MONO_IOMAP=all PATH="$root/stubs:$PATH" LD_PRELOAD="$root/stubs/serial/ptyioctl.so" $x mono "$prog.exe"
