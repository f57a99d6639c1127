#!/usr/bin/env bash
# Stand-in for the Windows data drive (such as D:\) that GamePackageDele runs on and scans. On Linux every
# folder's root is "/", which holds the whole machine and the loops of /proc and /sys. This starts the built
# program in a terminal, as root, in a private mount namespace, with the folder DRIVE as its "/" and current
# folder, so that it scans DRIVE alone. Keys typed here reach the program once its runtime is up.
# Usage: stubs/drive.sh DRIVE PROGRAM.dll
set -eu
if [ "${1-}" = --inside ]; then
  # the runtime, its libraries, its loader and the program, mounted in DRIVE; /proc only for the start
  for m in /usr/share/dotnet "$lib" /app /proc; do mkdir -p "$d$m"; done
  mkdir -p "$d$(dirname "$ld")" && touch "$d$ld"
  mount --bind /usr/share/dotnet "$d/usr/share/dotnet"
  mount --bind "$lib" "$d$lib"
  mount --bind "$ld" "$d$ld"
  mount --bind "$app" "$d/app"
  mount -t proc proc "$d/proc"
  unshare --root="$d" --wd=/ /usr/share/dotnet/dotnet "/app/$dll" |
    { IFS= read -r l; umount -l "$d/proc"; echo >"$ready"; printf '%s\n' "$l"; exec cat; }
  exit
fi
export d app dll lib ld ready
d=$(realpath "$1") app=$(dirname "$(realpath "$2")") dll=$(basename "$2")
lib=/usr/lib/$(uname -m)-linux-gnu ld=$(ls /lib/ld-linux-*.so* /lib64/ld-linux-*.so* 2>/dev/null | head -n 1)
ready=$(mktemp -u) && mkfifo "$ready" && trap 'rm -f "$ready"' EXIT
{ read -r _ <"$ready"; exec cat; } | script -qefc "unshare -m --propagation private bash '$0' --inside" /dev/null
