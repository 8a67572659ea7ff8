#!/bin/bash
# Stops the update server stand-in started by start.sh.
PIDFILE=/tmp/fsatc-updateserver/server.pid
PID=$(cat "$PIDFILE" 2>/dev/null)
if [ -n "$PID" ] && grep -q server.py "/proc/$PID/cmdline" 2>/dev/null; then
    kill "$PID"
    while grep -q server.py "/proc/$PID/cmdline" 2>/dev/null; do sleep 0.1; done
fi
rm -f "$PIDFILE"
