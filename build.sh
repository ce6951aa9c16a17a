#!/usr/bin/env bash
# DALLALIN RMS: setup, build-and-test and start commands (see README.md).
set -euo pipefail
cd "$(dirname "$0")"
ROOT=$(pwd)
CONF=${CONFIGURATION:-Release}
OUT=net48
export MONO_IOMAP=all
# The programs and tests run under the zh-CN culture the code was written for: it writes dates into SQL in that format.
ZH_CN="env -u LC_ALL LANG=zh_CN.UTF-8"
SUDO=""; [ "$(id -u)" = 0 ] || SUDO=sudo
XUNIT=~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe

setup() {
    $SUDO apt-get update -qq
    DEBIAN_FRONTEND=noninteractive $SUDO apt-get install -y -qq mono-complete xvfb xauth libgdiplus fonts-wqy-microhei locales mariadb-server mosquitto >/dev/null
    # The zh-CN culture the programs run under (see ZH_CN), with its UTF-8 character set.
    $SUDO sed -i 's/^# *\(zh_CN.UTF-8 UTF-8\)/\1/' /etc/locale.gen && $SUDO locale-gen >/dev/null
    # The label printer draws with the Windows font 黑体 (SimHei): the Chinese font installed above stands for it.
    printf '%s\n' '<?xml version="1.0"?>' '<!DOCTYPE fontconfig SYSTEM "fonts.dtd">' \
        '<fontconfig><alias binding="strong"><family>黑体</family><prefer><family>WenQuanYi Micro Hei</family></prefer></alias></fontconfig>' \
        | $SUDO tee /etc/fonts/conf.d/90-rms-simhei.conf >/dev/null
    dotnet restore DALLALIN.RMS.sln
}

# MariaDB (database rmsdb, the name the upgrade scripts check; user rms) and the MQTT broker on this machine, for the tests and the programs.
services() {
    if ! mysqladmin ping -h127.0.0.1 --silent 2>/dev/null; then
        $SUDO service mariadb start >/dev/null || ($SUDO mysqld_safe >/dev/null 2>&1 &)
        for i in $(seq 30); do mysqladmin ping -h127.0.0.1 --silent 2>/dev/null && break; sleep 1; done
    fi
    $SUDO mysql -uroot -e "CREATE DATABASE IF NOT EXISTS rmsdb DEFAULT CHARACTER SET utf8mb4;
        CREATE USER IF NOT EXISTS 'rms'@'localhost' IDENTIFIED BY 'rms';
        CREATE USER IF NOT EXISTS 'rms'@'127.0.0.1' IDENTIFIED BY 'rms';
        GRANT ALL PRIVILEGES ON *.* TO 'rms'@'localhost'; GRANT ALL PRIVILEGES ON *.* TO 'rms'@'127.0.0.1'; FLUSH PRIVILEGES;"
    # The shop database's base schema and first rows; loading it again changes nothing.
    mysql -urms -prms -h127.0.0.1 rmsdb < 003_DALLALIN/Data/schema.sql
    pgrep -x mosquitto >/dev/null || mosquitto -d
}

build() {
    dotnet build DALLALIN.RMS.sln -c "$CONF" -nologo -v:q -clp:NoSummary
}

test() {
    build
    services
    local xml=$ROOT/tests/DALLALIN.RMS.Tests/bin/$CONF/$OUT/results.xml
    local rc=0
    # Mono's runner can hang unloading the test domain after the last test (a timer thread aborted mid-sort):
    # it is stopped after 10 minutes and run once more if it left no results.
    for attempt in 1 2; do
        rm -f "$xml"; rc=0
        $ZH_CN xvfb-run -a timeout 600 mono "$XUNIT" tests/DALLALIN.RMS.Tests/bin/$CONF/$OUT/DALLALIN.RMS.Tests.dll -xml "$xml" || rc=$?
        [ -f "$xml" ] && break
    done
    python3 - "$xml" <<'PY'
import sys, xml.etree.ElementTree as ET
try:
    a = ET.parse(sys.argv[1]).getroot().find("assembly")
    print(f"{int(a.get('passed'))} passed, {int(a.get('failed')) + int(a.get('errors', 0))} failed")
except Exception as e:
    print("0 passed, 1 failed")
PY
    return $rc
}

start_sleep() {
    $ZH_CN mono 002_DALLALINSOLRITRASleep/bin/$CONF/$OUT/DALLALIN.SOLRITRA.Sleep.exe "$@"
}

cmd=${1:-}; shift || true
case "$cmd" in
    setup) setup ;;
    build) build ;;
    services) services ;;
    test) test ;;
    sleep) start_sleep "$@" ;;
    *) echo "usage: $0 setup|build|services|test|sleep N" >&2; exit 2 ;;
esac
