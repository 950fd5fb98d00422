#!/usr/bin/env bash
# Stops what scripts/start.sh started for RUN_DIR.
RUN=${RUN_DIR:-/tmp/tcmsv2-run}
[ -f "$RUN/nginx.pid" ] && nginx -c "$RUN/nginx.conf" -s quit 2>/dev/null
[ -f "$RUN/fastcgi.pid" ] && kill "$(cat "$RUN/fastcgi.pid")" 2>/dev/null
rm -f "$RUN/nginx.pid" "$RUN/fastcgi.pid"
bash "$(dirname "$0")/mariadb.sh" stop "$RUN/mariadb.started"
exit 0
