#!/bin/bash
# Prepares this machine for the programs: installs the Debian packages they use (Mono with the
# facades the test runner loads, mono-service, Xvfb and a Chinese font, unixODBC with the SQLite3
# driver, MariaDB),
# registers the ODBC data source "MidaRen" on bin/MidaRen.db (the local database that ini
# [WEBDATA] ODBC=MidaRen names) and starts MariaDB, the dealer database on this machine.
set -e
here=$(cd "$(dirname "$0")/.." && pwd)

pkgs="mono-devel mono-4.0-service xvfb xauth unixodbc libsqliteodbc sqlite3 mariadb-server odbc-mariadb gcc fonts-wqy-microhei"
missing=""
for p in $pkgs; do
  dpkg-query -W -f='${Status}' "$p" 2>/dev/null | grep -q "install ok installed" || missing="$missing $p"
done
if [ -n "$missing" ]; then
  apt-get update
  DEBIAN_FRONTEND=noninteractive apt-get install -y --no-install-recommends $missing
fi

odbcinst -i -s -l -r <<DSN
[MidaRen]
Description=MidaRen local database
Driver=SQLite3
Database=$here/bin/MidaRen.db
Timeout=10000
DSN

# The Cyrerix plug-ins call http://service.cyrerix.com/ and http://service.supplier.example/ by name:
# on this machine those names are the stand-in server (stubs/PartsServer, port 80).
for host in service.cyrerix.com service.supplier.example; do
  grep -q " $host\$" /etc/hosts || echo "127.0.0.1 $host" >> /etc/hosts
done

# Dealer databases: MariaDB, reached through the driver name the code uses for MySQL, with an
# account "dealer" (password "dealer") for the dealer software's databases.
odbcinst -i -d -r <<DRV
[MySQL ODBC 8.0 Unicode Driver]
Description=MariaDB Connector/ODBC, under the MySQL driver name
Driver=libmaodbc.so
DRV
service mariadb status >/dev/null 2>&1 || service mariadb start
mysql -e "create user if not exists 'dealer'@'%' identified by 'dealer'; grant all on *.* to 'dealer'@'%'"

# user32 (FindWindow ...) is Windows' own library: a native stand-in for the client's login.
mkdir -p "$here/bin"
gcc -shared -fPIC -o "$here/bin/libuser32.so" "$here/stubs/user32/user32.c"
