#!/bin/bash
# Starts the update server stand-in (server.py) in the background. Run as root.
# Usage: start.sh <folder> [minutes]   (minutes: time limit, default 60)
set -e
FOLDER=$(realpath "${1:?usage: start.sh <folder> [minutes]}")
HERE=$(dirname "$(realpath "$0")")
STATE=/tmp/fsatc-updateserver
CA=/usr/local/share/ca-certificates/fsatc-updateserver-ca.crt
mkdir -p "$STATE"
cd "$STATE"

grep -q '^127.0.0.1 updates.example downloads.example$' /etc/hosts || echo '127.0.0.1 updates.example downloads.example' >> /etc/hosts

if [ ! -f server.crt ]; then
    openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj '/CN=FS ATC Chatter test CA' -keyout ca.key -out ca.crt
    openssl req -newkey rsa:2048 -nodes -subj '/CN=updates.example' -keyout server.key -out server.csr
    printf 'subjectAltName=DNS:updates.example\nextendedKeyUsage=serverAuth\n' > server.ext
    openssl x509 -req -days 3650 -in server.csr -CA ca.crt -CAkey ca.key -set_serial "0x$(openssl rand -hex 8)" -extfile server.ext -out server.crt
fi
# update-ca-certificates also runs the ca-certificates-mono hook (cert-sync), so Mono trusts the CA.
cmp -s ca.crt "$CA" || { cp ca.crt "$CA"; update-ca-certificates; }

"$HERE/stop.sh"
nohup python3 "$HERE/server.py" "$FOLDER" --cert server.crt --key server.key --minutes "${2:-60}" > server.log 2>&1 &
echo $! > server.pid
for _ in $(seq 50); do
    if curl -s -o /dev/null https://updates.example/ && curl -s -o /dev/null http://downloads.example/; then
        echo "Update server running (pid $(cat server.pid), log $STATE/server.log)"
        exit 0
    fi
    sleep 0.2
done
cat server.log
exit 1
