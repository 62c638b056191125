#!/usr/bin/env bash
# bash run.sh test|start: installs what is missing, starts MariaDB, loads the schema, builds, then tests or serves.
set -eu
cd "$(dirname "$0")"
W=$PWD/.work SITE=$PWD/001_part
export MONO_IOMAP=all
mkdir -p "$W/nginx" /tmp/security-mail
which mono mariadbd fastcgi-mono-server4 nginx >/dev/null || { apt-get update -qq; DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mono-complete mariadb-server mono-fastcgi-server4 nginx-light >/dev/null; }
(cd "$SITE" && npm install --silent)
if ! kill -0 "$(cat "$W/mariadb.pid" 2>/dev/null)" 2>/dev/null; then
    [ -d "$W/db" ] || mariadb-install-db --no-defaults --user=root --datadir="$W/db" >/dev/null
    mariadbd --no-defaults --user=root --datadir="$W/db" --socket="$W/db.sock" --pid-file="$W/mariadb.pid" --bind-address=127.0.0.1 --port=13306 >"$W/db.log" 2>&1 &
    for i in $(seq 60); do [ -S "$W/db.sock" ] && break; sleep 1; done
fi
mariadb --no-defaults --socket="$W/db.sock" -uroot < "$SITE/db.sql"
dotnet build tests -nologo -v q
if [ "$1" = test ]; then
    mono ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe tests/bin/Debug/net48/Security.Tests.dll -parallel none | tee "$W/test.log"
    status=${PIPESTATUS[0]}
    sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\).*/echo $((\1-\2-\3)) passed, $((\2+\3)) failed/p' "$W/test.log" | sh
    exit $status
fi
sed "s#@SITE@#$SITE#; s#@WORK@#$W/nginx#g" nginx.conf > "$W/nginx/nginx.conf"
fastcgi-mono-server4 --applications=/:"$SITE" --socket=tcp:127.0.0.1:9000 >"$W/fastcgi.log" 2>&1 &
echo $! > "$W/fastcgi.pid"
nginx -c "$W/nginx/nginx.conf" &
echo "site: http://127.0.0.1:8080/AdminLoginPage.aspx  stop: kill \$(cat $W/nginx/nginx.pid $W/fastcgi.pid $W/mariadb.pid)"
