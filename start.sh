#!/usr/bin/env bash
# Starts the report page on http://127.0.0.1:$PORT/newSaleReportBuDept.aspx (PORT defaults to 8080):
# MariaDB with the posreport database, the build of lib/ into src/bin, fastcgi-mono-server4 and nginx.
set -e
cd "$(dirname "$0")"
PORT=${PORT:-8080}
RUN=/tmp/posreport
mkdir -p "$RUN"

mysqladmin ping >/dev/null 2>&1 || service mariadb start
if ! mysql -e 'USE posreport' 2>/dev/null; then
    mysql -e "CREATE DATABASE posreport CHARACTER SET utf8mb4;
              CREATE USER IF NOT EXISTS 'posreport'@'localhost' IDENTIFIED BY 'posreport';
              GRANT ALL ON posreport.* TO 'posreport'@'localhost';"
    mysql posreport < db/schema.sql
fi

dotnet build lib

pkill -f fastcgi-mono-server4 || true
[ -f "$RUN/nginx.pid" ] && kill "$(cat "$RUN/nginx.pid")" 2>/dev/null || true
sleep 1
nohup fastcgi-mono-server4 /applications=/:"$PWD/src/" /socket=tcp:127.0.0.1:9000 > "$RUN/fastcgi.log" 2>&1 &
sed "s|@PORT@|$PORT|; s|@ROOT@|$PWD/src|; s|@RUN@|$RUN|g" nginx.conf > "$RUN/nginx.conf"
nginx -c "$RUN/nginx.conf"

for i in $(seq 60); do
    curl -sf -o /dev/null "http://127.0.0.1:$PORT/newSaleReportBuDept.aspx" && exit 0
    sleep 2
done
echo "the page did not answer; see $RUN/fastcgi.log" >&2
exit 1
