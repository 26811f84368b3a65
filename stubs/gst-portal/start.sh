#!/usr/bin/env bash
# Starts the GST portal stand-in (server.py, Python's own http.server) in the background unless it runs already.
set -euo pipefail
cd "$(dirname "$0")"
if [ -f server.pid ] && kill -0 "$(cat server.pid)" 2>/dev/null; then exit 0; fi
/usr/bin/python3 server.py > server.log 2>&1 &
echo $! > server.pid
for _ in $(seq 50); do
  grep -q ready server.log && exit 0
  kill -0 "$(cat server.pid)" 2>/dev/null || break
  sleep 0.2
done
cat server.log >&2
exit 1
