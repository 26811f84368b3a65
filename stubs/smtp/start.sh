#!/usr/bin/env bash
# Starts the SMTP stand-in (server.py) in the background unless it runs already; installs python3-aiosmtpd, and makes the
# certificate for 127.0.0.1 and adds it to this machine's trusted certificates, when they are missing.
set -euo pipefail
cd "$(dirname "$0")"
as_root() { if [ "$(id -u)" = 0 ]; then "$@"; else sudo "$@"; fi; }

if ! /usr/bin/python3 -c 'import aiosmtpd' 2>/dev/null; then
  as_root apt-get update -q >/dev/null
  as_root env DEBIAN_FRONTEND=noninteractive apt-get install -y -q python3-aiosmtpd >/dev/null
fi
if [ ! -f tls/cert.pem ]; then
  mkdir -p tls
  openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=localhost" -addext "subjectAltName=IP:127.0.0.1,DNS:localhost" \
    -keyout tls/key.pem -out tls/cert.pem 2>/dev/null
fi
if ! cmp -s tls/cert.pem /usr/local/share/ca-certificates/galsato-smtp.crt; then
  as_root cp tls/cert.pem /usr/local/share/ca-certificates/galsato-smtp.crt
  as_root update-ca-certificates >/dev/null 2>&1
fi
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
