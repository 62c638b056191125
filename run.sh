#!/usr/bin/env bash
set -eu
cd "$(dirname "$0")"
W=$PWD/.work
mkdir -p $W /tmp/security-mail
which mono mariadbd fastcgi-mono-server4 nginx >/dev/null || { apt-get update -qq; DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mono-complete mariadb-server mono-fastcgi-server4 nginx-light >/dev/null; }
(cd Security && npm install --silent)
if ! kill -0 "$(cat $W/mariadb.pid 2>/dev/null)" 2>/dev/null; then
    [ -d $W/db ] || mariadb-install-db --no-defaults --user=root --datadir=$W/db >/dev/null
    mariadbd --no-defaults --user=root --datadir=$W/db --socket=$W/db.sock --pid-file=$W/mariadb.pid --bind-address=127.0.0.1 --port=13306 >$W/db.log 2>&1 &
    for i in $(seq 60); do [ -S $W/db.sock ] && break; sleep 1; done
fi
mariadb --no-defaults --socket=$W/db.sock -uroot < Security/db.sql
dotnet build tests -nologo -v q
if [ "$1" = test ]; then
    exec mono ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe tests/bin/Debug/net48/Security.Tests.dll -parallel none
fi
fastcgi-mono-server4 --applications=/:$PWD/Security --socket=tcp:127.0.0.1:9000 >$W/fastcgi.log 2>&1 &
echo $! > $W/fastcgi.pid
nginx -p $PWD/ -c nginx.conf &
echo "site: http://127.0.0.1:8080/AdminLoginPage.aspx  stop: kill \$(cat $W/nginx.pid $W/fastcgi.pid $W/mariadb.pid)"
