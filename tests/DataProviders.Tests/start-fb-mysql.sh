#!/bin/bash
# Starts the Firebird and MariaDB servers that DataProviders.Tests use, on 127.0.0.1 only (run as root; idempotent;
# silent on success). A system instance of either doesn't matter: each runs from a folder of its own, on a port of its own.
# Firebird 3.0: port 30503, SYSDBA/masterkey, databases in /var/tmp/quaneren-fb/data (the tests create them).
# MariaDB: port 33069, user quaneren/quaneren (may create databases), data in /var/tmp/quaneren-my.
set -eu

FB_PORT=30503
FB_HOME=/var/tmp/quaneren-fb
MY_PORT=33069
MY_HOME=/var/tmp/quaneren-my

need=()
[ -x /usr/sbin/firebird ] || need+=(firebird3.0-server)
[ -x /usr/sbin/mariadbd ] || need+=(mariadb-server)
if [ ${#need[@]} -gt 0 ]; then
	echo "firebird3.0-server shared/firebird/sysdba_password/first_install password masterkey" | debconf-set-selections
	apt-get update -qq >/dev/null
	DEBIAN_FRONTEND=noninteractive apt-get install -y -qq "${need[@]}" >/dev/null 2>&1
fi

# Firebird: its own root (config, security database with the SYSDBA password the package set, lock folder).
FB_LIB=$(dirname "$(readlink -f /usr/lib/*/firebird/3.0/firebird.msg)")
if [ ! -f "$FB_HOME/security3.fdb" ]; then
	install -d -o firebird -g firebird "$FB_HOME" "$FB_HOME/root" "$FB_HOME/data" "$FB_HOME/lock"
	cp /var/lib/firebird/3.0/system/security3.fdb "$FB_HOME/security3.fdb"
	chown firebird:firebird "$FB_HOME/security3.fdb"
	for f in firebird.msg intl plugins lib UDF plugins.conf; do ln -sfn "$FB_LIB/$f" "$FB_HOME/root/$f"; done
	cat > "$FB_HOME/root/firebird.conf" <<EOF
RemoteServicePort = $FB_PORT
RemoteBindAddress = 127.0.0.1
SecurityDatabase = $FB_HOME/security3.fdb
UdfAccess = None
WireCrypt = Enabled
EOF
	echo "security.db = $FB_HOME/security3.fdb" > "$FB_HOME/root/databases.conf"
fi
fb_up() { (exec 3<>/dev/tcp/127.0.0.1/$FB_PORT) 2>/dev/null; }
if ! fb_up; then
	setsid runuser -u firebird -- env FIREBIRD="$FB_HOME/root" FIREBIRD_LOCK="$FB_HOME/lock" FIREBIRD_TMP="$FB_HOME/lock" \
		/usr/sbin/firebird >"$FB_HOME/server.log" 2>&1 </dev/null &
	for i in $(seq 50); do fb_up && break; sleep 0.2; done
	fb_up || { echo "Firebird did not start, see $FB_HOME/server.log" >&2; exit 1; }
fi

# MariaDB: a private data folder, socket and port.
if [ ! -d "$MY_HOME/data/mysql" ]; then
	rm -rf "$MY_HOME"
	install -d -o mysql -g mysql "$MY_HOME" "$MY_HOME/data"
	mariadb-install-db --user=mysql --datadir="$MY_HOME/data" --auth-root-authentication-method=socket >/dev/null 2>&1
fi
my() { mariadb --no-defaults -S "$MY_HOME/mysqld.sock" -u root "$@"; }
if ! my -e "select 1" >/dev/null 2>&1; then
	setsid runuser -u mysql -- /usr/sbin/mariadbd --no-defaults --datadir="$MY_HOME/data" --port=$MY_PORT \
		--bind-address=127.0.0.1 --socket="$MY_HOME/mysqld.sock" --pid-file="$MY_HOME/mysqld.pid" \
		--character-set-server=utf8mb4 --log-error="$MY_HOME/server.log" >/dev/null 2>&1 </dev/null &
	for i in $(seq 100); do my -e "select 1" >/dev/null 2>&1 && break; sleep 0.2; done
fi
my -e "CREATE USER IF NOT EXISTS 'quaneren'@'127.0.0.1' IDENTIFIED BY 'quaneren';
	GRANT ALL PRIVILEGES ON *.* TO 'quaneren'@'127.0.0.1';" >/dev/null
