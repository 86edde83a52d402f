#!/usr/bin/env bash
# Starts the STK_M01 site: MariaDB, the schema in db/NEWPMS.sql, the build into Bin/,
# fastcgi-mono-server4 for the root and nginx in front of it on 127.0.0.1:$PORT (8080).
# "./start.sh test" does the same, runs the tests in tests/ and stops what it started.
set -e
cd "$(dirname "$0")"
PORT=${PORT:-8080}
RUN=$(mktemp -d)
mariadb-admin ping >/dev/null 2>&1 || service mariadb start
mariadb --default-character-set=utf8mb4 < db/NEWPMS.sql
dotnet build NEWPMS.csproj
cat > "$RUN/nginx.conf" <<CONF
user root;
pid $RUN/nginx.pid;
error_log $RUN/error.log;
events {}
http {
    access_log off;
    client_body_temp_path $RUN;
    server {
        listen 127.0.0.1:$PORT;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_pass unix:$RUN/mono.sock;
        }
    }
}
CONF
fastcgi-mono-server4 /applications=/:. /socket=unix:$RUN/mono.sock > "$RUN/mono.log" 2>&1 &
MONO=$!
nginx -c "$RUN/nginx.conf"
timeout 120 bash -c "until curl -sf -o /dev/null http://127.0.0.1:$PORT/image/goods/no-product.jpg; do sleep 1; done"
echo "STK_M01 is at http://127.0.0.1:$PORT/stubs/Login.aspx?id=admin"
if [ "$1" = test ]; then
    trap 'nginx -c "$RUN/nginx.conf" -s stop; kill $MONO' EXIT
    SITE="http://127.0.0.1:$PORT" dotnet test tests
fi
