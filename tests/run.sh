#!/usr/bin/env bash
# Builds both programs and runs them as a user does: in a terminal, pressing Enter at the prompt, then
# reading what they print and the files they changed. Ends with "N passed, N failed".
set -u
cd "$(dirname "$0")/.."
root=$PWD pass=0 fail=0 t=$(mktemp -d)
trap 'rm -rf "$t"' EXIT
dotnet build -nologo -v q >"$t/build" 2>&1 || { cat "$t/build"; echo "0 passed, 1 failed"; exit 1; }

# start: in folder $1, command $2 in a session of its own; its keys come from fd 3, its screen goes to $t/out
start() {
  rm -f "$t/keys" && mkfifo "$t/keys"
  (cd "$1" && exec setsid bash -c "$2" <"$t/keys" >"$t/out" 2>&1) &
  pid=$! && exec 3>"$t/keys"
}
waitfor() { for _ in $(seq 150); do grep -q "$1" "$t/out" && return 0; sleep 0.2; done; return 1; }
ended() { for _ in $(seq 50); do kill -0 -- "$1" 2>/dev/null || return 0; sleep 0.2; done; return 1; }
stop() { exec 3>&-; kill -TERM -- -"$pid" 2>/dev/null; wait "$pid" 2>/dev/null; ended -"$pid"; }
check() { if "${@:2}"; then pass=$((pass + 1)); else fail=$((fail + 1)); echo "FAIL: $1"; cat "$t/out"; fi; }
has() { grep -qF -- "$1" "$2"; }

gameTool="script -qefc 'dotnet $root/001_GameList/bin/Debug/net10.0/lorberel_gameTool.dll' /dev/null"

# lorberel_gameTool: games that point into 7663VRPlatform are pointed at the platform folder, the others stay
repair() {
  mkdir -p "$t/plat" && cat >"$t/plat/gameList.xml" <<'EOF'
<?xml version="1.0" encoding="utf-8"?>
<gamelist>
  <g1001 game_id="1001" download_path="D:\7663VRPlatform\GameBox\" />
  <g1002 game_id="1002" download_path="E:\Games\" />
  <g1003 game_id="1003" />
  <game game_id="1005" download_path="D:\7663VRPlatform\x\" />
</gamelist>
EOF
  start "$t/plat" "$gameTool"
  waitfor 按回车键继续 && printf '\r' >&3 && ended "$pid"
  local ended=$?
  stop && [ $ended = 0 ] && has "g1001 修复成功" "$t/out" && has "g1005 修复失败" "$t/out" && has "游戏修复成功" "$t/out" &&
    has "<g1001 game_id=\"1001\" download_path=\"$t/plat/\" />" "$t/plat/gameList.xml" &&
    has '<g1002 game_id="1002" download_path="E:\Games\" />' "$t/plat/gameList.xml" &&
    has '<g1003 game_id="1003" />' "$t/plat/gameList.xml" &&
    has '<game game_id="1005" download_path="D:\7663VRPlatform\x\" />' "$t/plat/gameList.xml"
}
check "lorberel_gameTool: gameList.xml repaired" repair

# lorberel_gameTool, the harmless mistake: a folder without gameList.xml
missing() {
  mkdir -p "$t/empty" && start "$t/empty" "$gameTool"
  waitfor 按回车键继续 && printf '\r' >&3 && waitfor "gameList.xml 文件不存在"
  local found=$?
  stop && [ $found = 0 ] && [ ! -e "$t/empty/gameList.xml" ]
}
check "lorberel_gameTool: missing gameList.xml reported" missing

# GamePackageDele: the .zip packages lying in GameBox/<4 to 8 digits> folders of the drive are deleted, nothing else;
# a game folder it may not read (root, without its right to read every folder) is passed over
packages() {
  local d=$t/drive g=$t/drive/7663VRPlatform/GameBox
  mkdir -p "$g/1234/sub" "$g/5678" "$g/abc" "$d/GameBox/123" "$d/other"
  touch "$g/1234/a.zip" "$g/1234/b.txt" "$g/1234/sub/c.zip" "$g/abc/d.zip" "$d/GameBox/123/f.zip" "$d/other/e.zip" "$g/5678/g.zip" && chmod 000 "$g/5678"
  start "$d" "setpriv --bounding-set -dac_override,-dac_read_search bash $root/stubs/drive.sh $d $root/002_GamePackageDele/bin/Debug/net10.0/GamePackageDele.dll"
  waitfor 按回车键继续 && printf '\r' >&3 && waitfor 执行完成
  local done=$?
  stop && [ $done = 0 ] && [ ! -e "$g/1234/a.zip" ] && [ ! -e "$g/1234/sub/c.zip" ] &&
    has "删除成功   /7663VRPlatform/GameBox/1234/a.zip" "$t/out" &&
    has "删除成功   /7663VRPlatform/GameBox/1234/sub/c.zip" "$t/out" &&
    [ -e "$g/1234/b.txt" ] && [ -e "$g/abc/d.zip" ] && [ -e "$d/GameBox/123/f.zip" ] && [ -e "$d/other/e.zip" ] && [ -e "$g/5678/g.zip" ]
}
check "GamePackageDele: GameBox packages deleted" packages

echo "$pass passed, $fail failed"
[ "$fail" = 0 ]
