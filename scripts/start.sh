#!/usr/bin/env bash
# Starts the viewer on 127.0.0.1: builds, lays out the sample data folder, starts MariaDB
# (scripts/mariadb.sh), then serves the web root with fastcgi-mono-server4 behind nginx. Settings: PORT (nginx; FastCGI takes PORT+1),
# RUN_DIR (logs, pids, sample data), WEB_ROOT (default web/). Stop it with scripts/stop.sh.
set -e
cd "$(dirname "$0")/.."
PORT=${PORT:-8080}
RUN=${RUN_DIR:-/tmp/tcmsv2-run}
WEB=$(cd "${WEB_ROOT:-web}" && pwd)
bash scripts/install.sh
dotnet build TCMSv2Viewer.csproj -nologo -v q
RUN_DIR="$RUN" bash scripts/stop.sh
mkdir -p "$RUN"
bash scripts/data.sh "$RUN/data"
bash scripts/mariadb.sh start "$RUN/mariadb.started"
cat > "$WEB/Local.config" <<CONF
<appSettings>
    <add key="TempTCMSv2Service_TCMSv2Service" value="http://127.0.0.1:$PORT/ActivationService.asmx" />
</appSettings>
CONF
cat > "$RUN/nginx.conf" <<CONF
worker_processes 1;
pid $RUN/nginx.pid;
error_log $RUN/nginx-error.log;
events { worker_connections 64; }
http {
    access_log off;
    client_max_body_size 8m;
    server {
        listen 127.0.0.1:$PORT;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param SCRIPT_FILENAME $WEB\$fastcgi_script_name;
            fastcgi_param PATH_INFO "";
            fastcgi_pass 127.0.0.1:$((PORT + 1));
        }
    }
}
CONF
MONO_IOMAP=all LD_LIBRARY_PATH="$WEB/bin" nohup fastcgi-mono-server4 /applications=/:"$WEB/" /socket=tcp:127.0.0.1:$((PORT + 1)) \
    > "$RUN/fastcgi.log" 2>&1 &
echo $! > "$RUN/fastcgi.pid"
nginx -c "$RUN/nginx.conf"
for i in $(seq 1 120); do
    code=$(curl -s -o /dev/null -w '%{http_code}' -m 60 "http://127.0.0.1:$PORT/aspx/Login.aspx" || true)
    case "$code" in 200|302) break ;; esac
    sleep 1
done
echo "Viewer: http://127.0.0.1:$PORT/aspx/Login.aspx (answered $code)"
echo "Sample data folder: $RUN/data/"
