#!/usr/bin/env bash
# MariaDB on 127.0.0.1:3306 with a data folder of its own (MARIADB_DIR, default /tmp/tcmsv2-mariadb).
#   mariadb.sh start MARKER  starts it when it is not running (and then writes MARKER), loads db/schema.sql
#   mariadb.sh stop MARKER   stops it when MARKER says this run started it
set -e
cd "$(dirname "$0")/.."
dir=${MARIADB_DIR:-/tmp/tcmsv2-mariadb}
case "$1" in
start)
    if ! mariadb-admin --socket="$dir/mysqld.sock" ping >/dev/null 2>&1; then
        if [ ! -d "$dir/data/mysql" ]; then
            mkdir -p "$dir/data"
            mariadb-install-db --user=root --datadir="$dir/data" --auth-root-authentication-method=socket >"$dir/install.log" 2>&1
        fi
        nohup mariadbd --user=root --datadir="$dir/data" --socket="$dir/mysqld.sock" --pid-file="$dir/mysqld.pid" \
            --bind-address=127.0.0.1 --port=3306 >"$dir/mysqld.log" 2>&1 &
        for i in $(seq 1 60); do
            mariadb-admin --socket="$dir/mysqld.sock" ping >/dev/null 2>&1 && break
            sleep 1
        done
        touch "$2"
    fi
    mariadb --socket="$dir/mysqld.sock" < db/schema.sql
    ;;
stop)
    if [ -f "$2" ]; then
        mariadb-admin --socket="$dir/mysqld.sock" shutdown 2>/dev/null || true
        rm -f "$2"
    fi
    ;;
esac
