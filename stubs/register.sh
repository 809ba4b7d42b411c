#!/usr/bin/env bash
# Stand-in for the DP-05B KL cash register (a device), reached as a serial port.
# register.sh          builds the LD_PRELOAD library (stubs/ptyioctl.so) and the stand-in.
# register.sh LINK     does the same, then starts socat with the stand-in behind a
#                      pseudo-terminal whose path is LINK, and prints socat's process id.
# register.sh LINK CMD puts the shell command CMD there instead: 'cat >/dev/null' is a
#                      register that does not answer.
# The program that opens LINK needs LD_PRELOAD=<this folder>/ptyioctl.so in its environment.
set -e
here=$(cd "$(dirname "$0")" && pwd)
exe="$here/DP05Register/bin/Debug/net48/DP05Register.exe"
[ "$here/ptyioctl.so" -nt "$here/ptyioctl.c" ] || gcc -shared -fPIC -O2 -o "$here/ptyioctl.so" "$here/ptyioctl.c" -ldl
[ -f "$exe" ] || dotnet build -nologo -v q "$here/DP05Register/DP05Register.csproj" >&2
[ -n "$1" ] || exit 0
rm -f "$1"
socat PTY,link="$1",raw,echo=0,ignoreeof SYSTEM:"${2:-exec mono $exe}" </dev/null >/dev/null 2>&1 &
echo $!
for i in $(seq 50); do [ -e "$1" ] && exit 0; sleep 0.1; done
echo "register.sh: $1 did not appear" >&2
exit 1
