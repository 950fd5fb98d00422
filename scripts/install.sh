#!/usr/bin/env bash
# Installs the Debian packages the viewer needs, when they are missing.
set -e
need=()
for pkg in mono-complete mono-fastcgi-server4 nginx-light sqlite3 mariadb-server; do
    dpkg -s "$pkg" >/dev/null 2>&1 || need+=("$pkg")
done
if [ ${#need[@]} -gt 0 ]; then
    export DEBIAN_FRONTEND=noninteractive
    apt-get update -q
    apt-get install -y -q "${need[@]}"
fi
