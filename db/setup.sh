#!/usr/bin/env bash
# Installs (where missing) and starts MariaDB, creates the cloud-save database and its user, and
# loads db/schema.sql. Idempotent; run as root. Settings: DB_NAME, DB_USER, DB_PASSWORD.
set -euo pipefail
DB_NAME="${DB_NAME:-football}"
DB_USER="${DB_USER:-football}"
DB_PASSWORD="${DB_PASSWORD:-football}"
here="$(cd "$(dirname "$0")" && pwd)"

if ! command -v mariadbd >/dev/null && ! command -v mysqld >/dev/null \
    && [ ! -x /usr/sbin/mariadbd ] && [ ! -x /usr/sbin/mysqld ]; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y mariadb-server
fi

ping_db() { mariadb-admin ping --silent >/dev/null 2>&1; }
wait_db() {
    for _ in $(seq 1 30); do ping_db && return 0; sleep 1; done
    return 1
}
if ! ping_db; then
    if ! { [ -x /etc/init.d/mariadb ] && /etc/init.d/mariadb start && wait_db; }; then
        mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld
        nohup mysqld_safe >/dev/null 2>&1 &
        wait_db || { echo "MariaDB did not start" >&2; exit 1; }
    fi
fi

pw="${DB_PASSWORD//\'/\'\'}"
mariadb -uroot <<SQL
CREATE DATABASE IF NOT EXISTS \`$DB_NAME\`;
CREATE USER IF NOT EXISTS '$DB_USER'@'localhost' IDENTIFIED BY '$pw';
CREATE USER IF NOT EXISTS '$DB_USER'@'127.0.0.1' IDENTIFIED BY '$pw';
ALTER USER '$DB_USER'@'localhost' IDENTIFIED BY '$pw';
ALTER USER '$DB_USER'@'127.0.0.1' IDENTIFIED BY '$pw';
GRANT ALL PRIVILEGES ON \`$DB_NAME\`.* TO '$DB_USER'@'localhost';
GRANT ALL PRIVILEGES ON \`$DB_NAME\`.* TO '$DB_USER'@'127.0.0.1';
FLUSH PRIVILEGES;
SQL
mariadb -uroot "$DB_NAME" < "$here/schema.sql"
echo "MariaDB ready: database $DB_NAME, user $DB_USER"
