#!/usr/bin/env bash
# Serves the member centre on http://127.0.0.1:$PORT/ : nginx in front of Mono's fastcgi-mono-server4.
# Builds first when the code changed, creates the database when missing, prints the URL once the site answers. Ctrl-C stops both.
#   PORT          the site's port (default 8080); the FastCGI server takes FCGI_PORT (default PORT+1)
#   EVRETIX_DATA  folder of the database and settings (default site/App_Data)
set -euo pipefail
ROOT=$(cd "$(dirname "$0")" && pwd)
SITE=$ROOT/site
PORT=${PORT:-8080}
FCGI_PORT=${FCGI_PORT:-$((PORT + 1))}
export EVRETIX_DATA=${EVRETIX_DATA:-$SITE/App_Data}

if [ ! -f "$SITE/bin/EvreTix.dll" ] || [ -n "$(find "$ROOT/src" -newer "$SITE/bin/EvreTix.dll" -type f | head -n 1)" ]; then
    dotnet build "$ROOT/src" -nologo -v q
fi

RUN=$(mktemp -d)
cat > "$RUN/nginx.conf" <<CONF
user $(id -un);
worker_processes 1;
pid $RUN/nginx.pid;
error_log $RUN/error.log;
events { worker_connections 64; }
http {
    access_log off;
    client_body_temp_path $RUN/body;
    fastcgi_temp_path $RUN/fastcgi;
    proxy_temp_path $RUN/proxy;
    uwsgi_temp_path $RUN/uwsgi;
    scgi_temp_path $RUN/scgi;
    server {
        listen 127.0.0.1:$PORT;
        root $SITE;
        location = / { return 302 /User/Content/IRelease.aspx; }
        # IIS finds pages whatever their case; MyContent.aspx redirects to Myproduct.aspx
        rewrite ^/User/Content/Myproduct\.aspx\$ /User/Content/MyProduct.aspx last;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_param PATH_INFO "";
            fastcgi_pass 127.0.0.1:$FCGI_PORT;
        }
    }
}
CONF

pids=()
stop() {
    trap - EXIT INT TERM
    kill "${pids[@]}" 2>/dev/null || true
    wait 2>/dev/null || true
    rm -rf "$RUN"
}
trap stop EXIT INT TERM

fastcgi-mono-server4 /applications=/:"$SITE" /socket=tcp:127.0.0.1:"$FCGI_PORT" /printlog=false &
pids+=($!)
nginx -c "$RUN/nginx.conf" -g 'daemon off;' &
pids+=($!)
# the first request starts the application, which creates the database when missing
until curl -sf -o /dev/null "http://127.0.0.1:$PORT/User/Login.aspx"; do
    kill -0 "${pids[@]}" 2>/dev/null || exit 1
    sleep 0.5
done
echo "EvreTix member centre: http://127.0.0.1:$PORT/  (Ctrl-C stops it)"
wait -n
