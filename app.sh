#!/bin/bash
# Commands of the project: build | test | start | stop | example | db (recreate the database)
set -e
ROOT="$(cd "$(dirname "$0")" && pwd)"
RUN="$ROOT/.data"
DB="$RUN/db"
WEB_PORT=8088
FCGI_PORT=9088
export MONO_IOMAP=all
mkdir -p "$RUN"

build() {
  for p in stubs/JHSoft.IDAL stubs/SubSonic src/Organization examples tests \
           stubs/Elderel.Library2 src/Elderel; do
    dotnet build "$ROOT/$p" -nologo -v q -clp:ErrorsOnly
  done
}

db_running() { [ -S "$DB/sock" ] && mariadb --no-defaults -S "$DB/sock" -u root -e 'select 1' >/dev/null 2>&1; }

db_start() {
  if ! db_running; then
    if [ ! -d "$DB/mysql" ]; then
      mkdir -p "$DB"
      mariadb-install-db --no-defaults --datadir="$DB" --lower-case-table-names=1 --user=root >"$RUN/db-install.log" 2>&1
    fi
    mariadbd --no-defaults --datadir="$DB" --socket="$DB/sock" --port=3307 --bind-address=127.0.0.1 \
      --lower-case-table-names=1 --user=root --sql-mode="" --character-set-server=utf8mb4 \
      --collation-server=utf8mb4_general_ci --pid-file="$RUN/db.pid" >"$RUN/db.log" 2>&1 &
    for i in $(seq 60); do db_running && break; sleep 0.5; done
  fi
}

db_load() {
  mariadb --no-defaults -S "$DB/sock" -u root <<SQL
DROP DATABASE IF EXISTS elderel;
CREATE DATABASE elderel DEFAULT CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS 'elderel'@'127.0.0.1' IDENTIFIED BY 'elderel';
GRANT ALL ON elderel.* TO 'elderel'@'127.0.0.1';
SQL
  for f in "$ROOT"/db/*.sql; do
    mariadb --no-defaults -S "$DB/sock" -u root elderel < "$f"
  done
}

web_start() {
  if [ -f "$RUN/fcgi.pid" ] && kill -0 "$(cat "$RUN/fcgi.pid")" 2>/dev/null; then return; fi
  sed -e "s#@WEB@#$ROOT/web#g" -e "s#@RUN@#$RUN#g" -e "s#@WEB_PORT@#$WEB_PORT#g" \
      -e "s#@FCGI_PORT@#$FCGI_PORT#g" "$ROOT/web/nginx.conf" > "$RUN/nginx.conf"
  fastcgi-mono-server4 /applications=/:"$ROOT/web" /socket=tcp:127.0.0.1:$FCGI_PORT \
    /logfile="$RUN/fcgi.log" >"$RUN/fcgi.out" 2>&1 &
  echo $! > "$RUN/fcgi.pid"
  nginx -c "$RUN/nginx.conf"
  for i in $(seq 120); do
    curl -sf -o /dev/null "http://127.0.0.1:$WEB_PORT/Library/WebInitPage.aspx?Source=LoginPage" && break
    sleep 0.5
  done
}

stop() {
  [ -f "$RUN/nginx.pid" ] && kill "$(cat "$RUN/nginx.pid")" 2>/dev/null || true
  [ -f "$RUN/fcgi.pid" ] && kill "$(cat "$RUN/fcgi.pid")" 2>/dev/null || true
  [ -f "$RUN/db.pid" ] && kill "$(cat "$RUN/db.pid")" 2>/dev/null || true
  rm -f "$RUN/nginx.pid" "$RUN/fcgi.pid"
}

case "$1" in
  build) build ;;
  test)
    build
    db_start; db_load
    web_start
    mono "$(ls -d ~/.nuget/packages/xunit.runner.console/2.9.3)/tools/net472/xunit.console.exe" \
      "$ROOT/tests/bin/Debug/net48/Tests.dll" -noshadow
    ;;
  start)
    build
    db_start
    mariadb --no-defaults -S "$DB/sock" -u root -e 'use elderel' 2>/dev/null || db_load
    web_start
    echo "http://127.0.0.1:$WEB_PORT/Library/WebInitPage.aspx?Source=LoginPage"
    ;;
  stop) stop ;;
  db) db_start; db_load ;;
  example)
    build
    db_start
    mariadb --no-defaults -S "$DB/sock" -u root -e 'use elderel' 2>/dev/null || db_load
    mono "$ROOT/examples/bin/Debug/net48/Example.exe"
    ;;
  *) echo "usage: $0 build|test|start|stop|example"; exit 2 ;;
esac
