#!/usr/bin/env bash
# ./run.sh start : install what is missing, build, (re)create the database, serve http://127.0.0.1:$PORT/ until stopped
# ./run.sh test  : the same in the background, then the tests; stops what it started and exits with the tests' status
set -euo pipefail
ROOT="$(cd "$(dirname "$0")" && pwd)"
PORT="${PORT:-8080}"
FCGI_PORT="${FCGI_PORT:-9000}"
RUN="$ROOT/.run"
PIDS=()

install_missing() {
  local need=()
  command -v mono >/dev/null || need+=(mono-complete)
  command -v fastcgi-mono-server4 >/dev/null || need+=(mono-fastcgi-server4)
  command -v nginx >/dev/null || need+=(nginx-light)
  command -v mariadbd >/dev/null || need+=(mariadb-server)
  command -v curl >/dev/null || need+=(curl)
  if [ ${#need[@]} -gt 0 ]; then
    apt-get update -q
    DEBIAN_FRONTEND=noninteractive apt-get install -y -q "${need[@]}"
  fi
}

stop_started() {
  for pid in "${PIDS[@]}"; do kill "$pid" 2>/dev/null || true; done
  for pid in "${PIDS[@]}"; do wait "$pid" 2>/dev/null || true; done
}

wait_for() { # command... ; up to 60 s
  for _ in $(seq 1 120); do "$@" >/dev/null 2>&1 && return 0; sleep 0.5; done
  echo "timed out waiting for: $*" >&2; return 1
}

start_all() {
  install_missing
  mkdir -p "$RUN" "$ROOT/src/Logs"
  dotnet build "$ROOT/src/GalvaTia.csproj" -nologo -v q

  if ! mariadb-admin ping >/dev/null 2>&1; then
    mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld
    mariadbd --user=mysql >"$RUN/mariadb.log" 2>&1 &
    PIDS+=($!)
    wait_for mariadb-admin ping
  fi
  {
    echo "DROP DATABASE IF EXISTS galvatia; CREATE DATABASE galvatia;"
    echo "CREATE USER IF NOT EXISTS 'galvatia'@'localhost' IDENTIFIED BY 'galvatia';"
    echo "GRANT ALL ON galvatia.* TO 'galvatia'@'localhost';"
  } | mariadb
  for f in "$ROOT/db/schema.sql" $(ls "$ROOT"/db/*.sql | grep -v '/schema.sql$'); do
    mariadb galvatia < "$f"
  done

  MONO_IOMAP=all fastcgi-mono-server4 /applications=/:"$ROOT/src" /socket=tcp:127.0.0.1:"$FCGI_PORT" \
    >"$RUN/fastcgi.log" 2>&1 &
  PIDS+=($!)

  cat > "$RUN/nginx.conf" <<NGINX
daemon off;
pid $RUN/nginx.pid;
error_log $RUN/nginx-error.log;
events {}
http {
  access_log off;
  client_max_body_size 20m;
  client_body_temp_path $RUN/body;
  server {
    listen 127.0.0.1:$PORT;
    root $ROOT/src;
    location / {
      fastcgi_split_path_info ^(.+\.svc)(/.*)\$;
      include /etc/nginx/fastcgi_params;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_param PATH_INFO \$fastcgi_path_info;
      # Every operation reads its body as a raw stream. JsonContentTypeMapper (DataContract.cs) says so for JSON,
      # but Mono's configuration cannot register it (contentTypeMapper is unknown to its webHttpBinding, and
      # webMessageEncoding fails to load), so the body reaches WCF under a raw content type.
      fastcgi_param CONTENT_TYPE application/octet-stream;
      fastcgi_pass 127.0.0.1:$FCGI_PORT;
    }
  }
}
NGINX
  nginx -c "$RUN/nginx.conf" -p "$RUN" &
  PIDS+=($!)
  wait_for curl -sf -X POST -d '{}' "http://127.0.0.1:$PORT/Modules.svc/GetModules"
  echo "serving http://127.0.0.1:$PORT/"
}

trap stop_started EXIT
case "${1:-start}" in
  start)
    start_all
    wait -n "${PIDS[@]}" || true ;;
  test)
    start_all
    set +e
    GALVATIA_URL="http://127.0.0.1:$PORT/" dotnet test "$ROOT/tests/GalvaTia.Tests"
    exit $? ;;
  *) echo "usage: $0 start|test" >&2; exit 2 ;;
esac
