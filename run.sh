#!/bin/bash
# Builds the site, creates its database when missing and serves it with fastcgi-mono-server4 (port
# $PORT + 1) behind nginx on 127.0.0.1:$PORT (8080) until stopped. The site is src/ or the copy given.
set -e
cd "$(dirname "$0")"
SITE=$(realpath "${1:-src}")
PORT=${PORT:-8080}
dotnet build src/Sigee.csproj -o "$SITE/bin"
[ -f "$SITE/App_Data/sigee.db" ] || sqlite3 "$SITE/App_Data/sigee.db" < src/App_Data/sigee.sql
RUN=$(mktemp -d)
# nginx's workers run as another user when it is started as root.
chmod 755 "$RUN"
sed -e "s|@SITE@|$SITE|; s|@PORT@|$PORT|; s|@FASTCGI@|$((PORT + 1))|" nginx.conf > "$RUN/nginx.conf"
# Stops nginx and the FastCGI server with it: Ctrl+C does not reach background jobs.
trap 'rm -rf "$RUN"; kill 0' EXIT
fastcgi-mono-server4 /applications=/:"$SITE" /socket=tcp:127.0.0.1:$((PORT + 1)) &
nginx -p "$RUN" -c "$RUN/nginx.conf" &
wait -n
