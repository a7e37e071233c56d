#!/usr/bin/env bash
# Starts the real hosts the programs and tests talk to on this machine (Debian's MariaDB and
# PostgreSQL) and creates their admin accounts if missing. Run as root.
set -e
service mariadb start >/dev/null
mysql -uroot -e "CREATE USER IF NOT EXISTS 'idcadmin'@'localhost' IDENTIFIED BY 'idcadmin';
CREATE USER IF NOT EXISTS 'idcadmin'@'127.0.0.1' IDENTIFIED BY 'idcadmin';
GRANT ALL PRIVILEGES ON *.* TO 'idcadmin'@'localhost' WITH GRANT OPTION;
GRANT ALL PRIVILEGES ON *.* TO 'idcadmin'@'127.0.0.1' WITH GRANT OPTION;"
bash "$(dirname "$0")/stubs/SystemQuery/setup-postgres.sh" >/dev/null
