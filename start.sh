#!/usr/bin/env bash
# Starts the whole program: PostgreSQL, the stand-ins in stubs/, fastcgi-mono-server4 and nginx.
# Each part that already answers on its port is left running. "bash start.sh stop" stops them.
set -e
ROOT=$(cd "$(dirname "$0")" && pwd)
RUN=$ROOT/run
mkdir -p "$RUN"
up() { (exec 3<>/dev/tcp/127.0.0.1/$1) 2>/dev/null; }
wait_port() { for i in $(seq 1 120); do up "$1" && return 0; sleep 0.5; done; echo "port $1 did not open" >&2; exit 1; }

if [ "${1:-}" = stop ]; then
    [ -f "$RUN/nginx.pid" ] && nginx -c "$RUN/nginx.conf" -s stop || true
    for p in mono sqlserver web; do [ -f "$RUN/$p.pid" ] && kill "$(cat "$RUN/$p.pid")" 2>/dev/null || true; rm -f "$RUN/$p.pid"; done
    exit 0
fi

# PostgreSQL: the store behind the SQL Server stand-in
if ! up 5432; then
    pg_ctlcluster "$(ls /etc/postgresql | sort -n | tail -1)" main start
    wait_port 5432
fi
su postgres -c "psql -q -c \"alter user postgres password 'postgres'\"" >/dev/null

# Stand-ins: the pager (into site/bin), SQL Server (TDS on 1433) and the web services (8090)
for s in AspNetPager sqlserver web; do
    dotnet build -v q -nologo "$ROOT/stubs/$s" >/dev/null
done
if ! up 1433; then
    nohup dotnet "$ROOT"/stubs/sqlserver/bin/Debug/net10.0/SqlServerStandIn.dll >"$RUN/sqlserver.log" 2>&1 &
    echo $! >"$RUN/sqlserver.pid"
    wait_port 1433
fi
dotnet "$ROOT"/stubs/sqlserver/bin/Debug/net10.0/SqlServerStandIn.dll --init mokisdata "$ROOT/site/App_Data/schema.sql"
if ! up 8090; then
    nohup dotnet "$ROOT"/stubs/web/bin/Debug/net10.0/WebStandIn.dll >"$RUN/web.log" 2>&1 &
    echo $! >"$RUN/web.pid"
    wait_port 8090
fi

# Mono serves both applications over FastCGI; nginx in front of it
# The counter's data_setup leaves an OleDbConnection whose finalizer throws under Mono (no OleDb):
# a copy of the server with the legacy unhandled-exception policy keeps that from ending the process.
FCGI=/usr/lib/mono/4.5/fastcgi-mono-server4.exe
mkdir -p "$RUN/fastcgi"
cp -u "$FCGI" /usr/lib/mono/4.5/Mono.WebServer2.dll "$RUN/fastcgi/"
sed 's#</configuration>#<runtime><legacyUnhandledExceptionPolicy enabled="1"/></runtime></configuration>#' \
    "$FCGI.config" >"$RUN/fastcgi/fastcgi-mono-server4.exe.config"
if ! up 9000; then
    MONO_IOMAP=all nohup mono "$RUN/fastcgi/fastcgi-mono-server4.exe" /applications=/:"$ROOT/site",/counter:"$ROOT/counter" \
        /socket=tcp:127.0.0.1:9000 /printlog=true >"$RUN/mono.log" 2>&1 &
    echo $! >"$RUN/mono.pid"
    wait_port 9000
fi
sed -e "s#@ROOT@#$ROOT#g" -e "s#@RUN@#$RUN#g" "$ROOT/host/nginx.conf" >"$RUN/nginx.conf"
if up 8080; then nginx -c "$RUN/nginx.conf" -s reload; else nginx -c "$RUN/nginx.conf"; fi
wait_port 8080

echo "site:     http://127.0.0.1:8080/          (e.g. /index.aspx, /mabout.aspx, /admin/index.aspx)"
echo "counter:  http://127.0.0.1:8080/counter/  (make its tables once: /counter/data_setup.aspx)"
echo "stand-ins: SQL Server 127.0.0.1:1433, web services 127.0.0.1:8090; PostgreSQL 127.0.0.1:5432"
