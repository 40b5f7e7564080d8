#!/usr/bin/env bash
# 在干净的检出上构建并测试 photoMan：
# 需要时安装并启动 PostgreSQL，载入 db/，启动 FTP 服务器和商品服务替身，构建 photoMan.sln，运行测试，
# 停止自己启动的服务，最后一行打印 "N passed, N failed"。
set -u
cd "$(dirname "$0")"
ROOT=$(pwd)
WORK=$(mktemp -d)
PIDS=""
PG_STARTED=""

log() { echo "== $*"; }

cleanup() {
    for pid in $PIDS; do kill "$pid" 2>/dev/null; done
    if [ -n "$PG_STARTED" ]; then pg_ctlcluster $PG_STARTED stop; fi
    rm -rf "$WORK"
}
trap cleanup EXIT

as_root() { if [ "$(id -u)" = 0 ]; then "$@"; else sudo "$@"; fi; }

wait_port() {
    for _ in $(seq 1 60); do
        (echo > /dev/tcp/127.0.0.1/$1) 2>/dev/null && return 0
        sleep 1
    done
    echo "port $1 did not open"; return 1
}

fail() { echo "$1"; echo "0 passed, 1 failed"; exit 1; }

# PostgreSQL
if ! command -v pg_ctlcluster > /dev/null; then
    log "installing PostgreSQL"
    as_root apt-get update -qq && as_root env DEBIAN_FRONTEND=noninteractive apt-get install -y -qq postgresql > /dev/null || fail "cannot install PostgreSQL"
fi
CLUSTER=$(pg_lsclusters -h | awk 'NR==1 {print $1" "$2}')
if ! pg_lsclusters -h | awk 'NR==1 {print $4}' | grep -q online; then
    log "starting PostgreSQL $CLUSTER"
    as_root pg_ctlcluster $CLUSTER start || fail "cannot start PostgreSQL"
    PG_STARTED=$CLUSTER
fi
log "loading db/"
as_root runuser -u postgres -- psql -q -v ON_ERROR_STOP=1 \
    -c "drop database if exists photoman" -c "drop role if exists photoman" \
    -c "create role photoman login password 'photoman'" -c "create database photoman owner photoman" || fail "cannot create the database"
PGPASSWORD=photoman psql -h 127.0.0.1 -U photoman -d photoman -q -v ON_ERROR_STOP=1 -f db/photoMan.sql > /dev/null || fail "cannot load db/photoMan.sql"

# FTP 服务器（图片服务器），设置与 db/ 中的 ftp_info 相同
if ! /usr/bin/python3 -c "import pyftpdlib" 2> /dev/null; then
    log "installing python3-pyftpdlib"
    as_root env DEBIAN_FRONTEND=noninteractive apt-get install -y -qq python3-pyftpdlib > /dev/null || fail "cannot install python3-pyftpdlib"
fi
mkdir -p "$WORK/ftp/catalog"
/usr/bin/python3 -m pyftpdlib -i 127.0.0.1 -p 2121 -w -u photo -P photo -d "$WORK/ftp" > "$WORK/ftp.log" 2>&1 &
PIDS="$PIDS $!"

# 构建
log "building photoMan.sln"
dotnet build photoMan.sln -nologo -v q -clp:ErrorsOnly || fail "build failed"

# 商品服务替身
dotnet stubs/ProductService/bin/Debug/net10.0/ProductService.dll 5080 > "$WORK/service.log" 2>&1 &
PIDS="$PIDS $!"
wait_port 5080 || fail "the product-service stand-in did not start"
wait_port 2121 || fail "the FTP server did not start"

# 测试
log "running tests"
PHOTOMAN_FTP_DIR="$WORK/ftp" dotnet test tests/photoMan.Tests --no-build -nologo 2>&1 | tee "$WORK/test.log"
RC=${PIPESTATUS[0]}
PASSED=$(grep -oE "Passed: +[0-9]+" "$WORK/test.log" | tail -1 | grep -oE "[0-9]+")
FAILED=$(grep -oE "Failed: +[0-9]+" "$WORK/test.log" | tail -1 | grep -oE "[0-9]+")
if [ -z "$PASSED" ] && [ -z "$FAILED" ]; then PASSED=0; FAILED=1; fi
[ "$RC" -ne 0 ] && [ "${FAILED:-0}" = 0 ] && FAILED=1
echo "${PASSED:-0} passed, ${FAILED:-0} failed"
[ "$RC" -eq 0 ]
