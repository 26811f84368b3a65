#!/usr/bin/env bash
# Installs MariaDB when it is missing, starts it, creates the user of the connection string,
# drops and re-creates every db_* database (and dbo), and loads every database/<schema>.sql into the database of its name,
# then every database/<schema>.<area>.sql into the same database.
set -euo pipefail
cd "$(dirname "$0")"
as_root() { if [ "$(id -u)" = 0 ]; then "$@"; else sudo "$@"; fi; }

if ! command -v mariadbd >/dev/null 2>&1 && [ ! -x /usr/sbin/mariadbd ]; then
  as_root apt-get update -q >/dev/null
  as_root env DEBIAN_FRONTEND=noninteractive apt-get install -y -q mariadb-server >/dev/null
fi
if ! as_root mariadb-admin ping --silent >/dev/null 2>&1; then
  as_root service mariadb start >/dev/null 2>&1 || { as_root mysqld_safe >/dev/null 2>&1 & }
  for _ in $(seq 60); do as_root mariadb-admin ping --silent >/dev/null 2>&1 && break; sleep 1; done
fi

schemas=$(ls *.sql | sed 's/\.sql$//' | grep -v '\.')
{
  as_root mariadb -N -e "SHOW DATABASES" | grep -E '^(db_.*|dbo)$' | sed 's/.*/DROP DATABASE `&`;/' || true
  for s in $schemas; do echo "CREATE DATABASE \`$s\`;"; done
  echo "CREATE USER IF NOT EXISTS 'galsato'@'localhost' IDENTIFIED BY 'galsato';"
  echo "CREATE USER IF NOT EXISTS 'galsato'@'127.0.0.1' IDENTIFIED BY 'galsato';"
  echo "GRANT ALL ON \`db\\_%\`.* TO 'galsato'@'localhost', 'galsato'@'127.0.0.1';"
  echo "GRANT ALL ON \`dbo\`.* TO 'galsato'@'localhost', 'galsato'@'127.0.0.1';"
} | as_root mariadb
for s in $schemas; do as_root mariadb "$s" < "$s.sql"; done
for f in $(ls *.*.sql 2>/dev/null); do as_root mariadb "${f%%.*}" < "$f"; done
echo "database ready: $schemas"
