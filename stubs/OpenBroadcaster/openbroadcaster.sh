#!/usr/bin/env bash
# Stand-in for the outside broadcasting program that OpenBroadcasterManager starts (IXSALIN_OPEN_BROADCASTER):
# "--startrecording --recording PATH" records into PATH.mkv, "--startstreaming --stream NAME" streams under
# NAME. Each start is logged to $OPEN_BROADCASTER_LOG; it writes a frame line a second until it is killed
# or the program that started it ends.
mode=""; target=""
while [ $# -gt 0 ]; do
  case "$1" in
    --startrecording) mode=recording ;;
    --startstreaming) mode=streaming ;;
    --recording) target="$2.mkv"; shift ;;
    --stream) target="$2"; shift ;;
  esac
  shift
done
[ -n "$mode" ] && [ -n "$target" ] || { echo "nothing to record or stream" >&2; exit 2; }
[ -z "${OPEN_BROADCASTER_LOG:-}" ] || echo "$mode $target" >> "$OPEN_BROADCASTER_LOG"
out=/dev/null; [ "$mode" = recording ] && out="$target"
while kill -0 "$PPID" 2>/dev/null; do echo "frame $(date +%s)" >> "$out"; sleep 1; done
