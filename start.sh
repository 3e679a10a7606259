#!/usr/bin/env bash
# Starts the web application: builds it when the sources are newer than the assembly, then
# serves the web root with fastcgi-mono-server4 behind nginx on 127.0.0.1:${PORT:-8080}.
# Ctrl-C stops both.
set -eu
cd "$(dirname "$0")"
top=$(pwd)
root="$top/src/AbstractSaaSTemplate/UI/Web"
dll="$root/bin/AbstractSaaSTemplate.dll"
port="${PORT:-8080}"
fastcgi="127.0.0.1:${FASTCGI_PORT:-9000}"

if [ ! -f "$dll" ] || [ -n "$(find src AbstractSaaSTemplate.csproj -newer "$dll" \( -name '*.cs' -o -name '*.resx' -o -name '*.csproj' -o -name '*.?sdl' -o -name '*.msl' \) -not -path '*/obj/*' -print -quit)" ]; then
    dotnet build AbstractSaaSTemplate.csproj
fi

run=$(mktemp -d /tmp/abstractsaas-run.XXXXXX)
mkdir -p "$run/body" "$run/fastcgi" "$run/proxy" "$run/uwsgi" "$run/scgi"
sed -e "s|@RUN@|$run|g" -e "s|@ROOT@|$root|g" -e "s|@PORT@|$port|g" -e "s|@FASTCGI@|$fastcgi|g" \
    nginx.conf > "$run/nginx.conf"

pids=""
stop() {
    trap - INT TERM EXIT
    [ -n "$pids" ] && kill $pids 2>/dev/null || true
    wait 2>/dev/null || true
    rm -rf "$run"
}
trap stop INT TERM EXIT

(cd "$root" && MONO_IOMAP=all exec fastcgi-mono-server4 /applications=/:"$root" /socket=tcp:"$fastcgi") &
pids="$!"
nginx -e "$run/nginx-error.log" -p "$run" -c "$run/nginx.conf" &
pids="$pids $!"

echo "Serving on http://127.0.0.1:$port/ (Ctrl-C stops)"
wait -n
