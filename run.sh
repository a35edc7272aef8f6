#!/usr/bin/env bash
# ./run.sh start  builds, then starts the SQL Server stand-in (stubs/SqlServer), fastcgi-mono-server4 and nginx,
#                 and prints the URLs.
# ./run.sh stop   stops them by their PIDs (in .run/).
# ./run.sh test   builds, starts them, runs the tests in tests/ and stops them.
set -euo pipefail
cd "$(dirname "$0")"
run=.run

build() {
    dotnet build stubs/SqlServer -c Release -v q -nologo
    dotnet build src -v q -nologo
}

wait_port() {
    for _ in $(seq 60); do (echo > "/dev/tcp/127.0.0.1/$1") 2>/dev/null && return 0; sleep 1; done
    echo "nothing listens at port $1; see $run/*.log" >&2; return 1
}

start() {
    mkdir -p $run/tmp && chmod 777 $run/tmp   # nginx workers write their temp files there
    local port; port=$(grep -o '127\.0\.0\.1,[0-9]*' src/Web.config | cut -d, -f2)
    dotnet stubs/SqlServer/bin/Release/net10.0/SqlServer.dll "$port" db > $run/sqlserver.log 2>&1 &
    echo $! > $run/sqlserver.pid
    fastcgi-mono-server4 /applications=/:"$PWD/src" /socket=tcp:127.0.0.1:9001 > $run/fastcgi.log 2>&1 &
    echo $! > $run/fastcgi.pid
    nginx -p "$PWD/" -c host/nginx.conf
    wait_port "$port"; wait_port 9001; wait_port 8080
    echo "http://127.0.0.1:8080/FrmVoucher.aspx?MenuID=M01&Mode=2"
    echo "http://127.0.0.1:8080/FrmUpdateVoucherByDB.aspx"
}

stop() {
    for f in $run/*.pid; do
        [ -f "$f" ] && kill "$(cat "$f")" 2>/dev/null
        [ "$f" = $run/nginx.pid ] || rm -f "$f"   # nginx removes its own on exit
    done
    return 0
}

case "${1:-}" in
    start) build; start ;;
    stop) stop ;;
    test) build; stop; trap stop EXIT; start; dotnet test tests -nologo ;;
    *) echo "usage: $0 start|stop|test" >&2; exit 2 ;;
esac
