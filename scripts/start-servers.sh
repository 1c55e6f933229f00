#!/bin/bash
# Installs (when missing) and starts MariaDB and the PHP server of stubs/server on 127.0.0.1:8080,
# reloading db/schema.sql and db/data.sql on every run. Idempotent; run as root.
set -euo pipefail

ROOT=$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)
DB_NAME=xsvx1019711_obtanix
DB_USER=${OBTANIX_DB_USER:-obtanix}
DB_PASSWORD=${OBTANIX_DB_PASSWORD:-obtanix}
PHP_LOG=/tmp/obtanix-php.log
PHP_PID=/tmp/obtanix-php.pid
DB_LOG=/tmp/obtanix-mariadb.log

die() { echo "start-servers: $*" >&2; exit 1; }
say() { echo "start-servers: $*"; }

# 1. Packages
missing=()
command -v mariadb >/dev/null || missing+=(mariadb-client)
command -v mysqld_safe >/dev/null || missing+=(mariadb-server)
command -v php >/dev/null || missing+=(php-cli)
php -m 2>/dev/null | grep -x mysqli >/dev/null || missing+=(php-mysql)
if [ ${#missing[@]} -gt 0 ]; then
	say "installing ${missing[*]}"
	apt-get update -q >/dev/null || die "apt-get update failed"
	DEBIAN_FRONTEND=noninteractive apt-get install -y -q "${missing[@]}" >/tmp/obtanix-apt.log 2>&1 \
		|| { tail -n 20 /tmp/obtanix-apt.log >&2; die "apt-get install failed (log: /tmp/obtanix-apt.log)"; }
fi

# 2. MariaDB (as root through the local socket)
db_up() { mariadb-admin --connect-timeout=2 ping >/dev/null 2>&1; }
if ! db_up; then
	say "starting MariaDB"
	mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld
	[ -d /var/lib/mysql/mysql ] || mariadb-install-db --user=mysql >>"$DB_LOG" 2>&1 \
		|| die "mariadb-install-db failed (log: $DB_LOG)"
	setsid nohup mysqld_safe >>"$DB_LOG" 2>&1 </dev/null &
	for _ in $(seq 60); do db_up && break; sleep 1; done
	db_up || die "MariaDB did not start (log: $DB_LOG)"
fi

# 3. Database and the endpoint's user
mariadb --default-character-set=utf8mb4 <"$ROOT/db/schema.sql" || die "loading db/schema.sql failed"
mariadb --default-character-set=utf8mb4 <"$ROOT/db/data.sql" || die "loading db/data.sql failed"
for host in localhost 127.0.0.1; do
	mariadb -e "CREATE OR REPLACE USER '$DB_USER'@'$host' IDENTIFIED BY '$DB_PASSWORD';
		GRANT ALL PRIVILEGES ON $DB_NAME.* TO '$DB_USER'@'$host';" || die "creating user $DB_USER failed"
done

# 4. PHP server
port_open() { (exec 3<>/dev/tcp/127.0.0.1/8080) 2>/dev/null; }
endpoint_ok() {
	php -r '
		$q = "jsonSql=" . rawurlencode("[\"SELECT version FROM tkd_v1_version\"]");
		$c = stream_context_create(array("http" => array("method" => "POST", "timeout" => 3, "ignore_errors" => true,
			"header" => "Content-Type: application/x-www-form-urlencoded", "content" => $q)));
		$j = json_decode((string)@file_get_contents("http://127.0.0.1:8080/executeQuery.php", false, $c), true);
		exit(isset($j[0]["error"]) && $j[0]["error"] === "" && count($j[0]["rows"]) > 0 ? 0 : 1);'
}
if ! port_open; then
	say "starting php -S 127.0.0.1:8080 (log: $PHP_LOG)"
	cd "$ROOT"
	PHP_CLI_SERVER_WORKERS=4 setsid nohup php -S 127.0.0.1:8080 -t "$ROOT" stubs/server/router.php \
		>>"$PHP_LOG" 2>&1 </dev/null &
	echo $! >"$PHP_PID"
fi
for _ in $(seq 30); do endpoint_ok && break; sleep 0.5; done
endpoint_ok || die "http://127.0.0.1:8080/executeQuery.php does not answer (log: $PHP_LOG)"
say "MariaDB and http://127.0.0.1:8080 are up"
