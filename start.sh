#!/usr/bin/env bash
# Starts the site on http://127.0.0.1:8080/ and stops all that it started when it ends (Ctrl-C):
# builds if needed, then the SQL Server stand-in on 127.0.0.1:14330 (the schema, then the data scripts given),
# fastcgi-mono-server4 on 127.0.0.1:9000 and nginx.
# usage: ./start.sh [DATA.sql ...]
set -euo pipefail
cd "$(dirname "$0")"
dotnet build RA.slnx -v quiet -nologo
run=$(mktemp -d)
trap 'kill $(jobs -p) 2>/dev/null; wait; rm -rf "$run"' EXIT
cat > "$run/nginx.conf" <<EOF
pid $run/nginx.pid;
error_log $run/error.log;
events {}
http {
    access_log off;
    server {
        listen 127.0.0.1:8080;
        root $PWD/WebUI;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_index Default.aspx;
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_param PATH_INFO "";
            fastcgi_pass 127.0.0.1:9000;
        }
    }
}
EOF
mono stubs/SqlServer/bin/Debug/net48/SqlServer.exe 14330 RA.BAL/Schema.sql "$@" &
MONO_IOMAP=all fastcgi-mono-server4 /applications=/:"$PWD/WebUI/" /socket=tcp:127.0.0.1:9000 &
nginx -c "$run/nginx.conf" -g "daemon off;" &
echo "site: http://127.0.0.1:8080/"
wait -n
