#!/bin/bash
# Installs what the suite needs on a clean Debian machine (as root), builds QuaneRen.sln and runs every test.
# Ends with a line "N passed, N failed"; exits non-zero when the build breaks or a test fails.
set -uo pipefail
cd "$(dirname "$0")"

need=()
command -v mono >/dev/null 2>&1 || need+=(mono-complete)
command -v xvfb-run >/dev/null 2>&1 || need+=(xvfb xauth)
command -v gcc >/dev/null 2>&1 || need+=(gcc libc6-dev)
fc-list 2>/dev/null | grep -q "Liberation Sans" || need+=(fonts-liberation fontconfig)
if [ ${#need[@]} -gt 0 ]; then
	apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq "${need[@]}" >/dev/null || exit 1
fi
# The forms were laid out for Windows' Microsoft Sans Serif; Mono's default, DejaVu Sans, is 16 % wider and cuts them.
# Liberation Sans (Arial's metrics) stands for it and for sans-serif in the machine's local fontconfig settings.
if ! grep -qs "Liberation Sans" /etc/fonts/local.conf; then
	cat > /etc/fonts/local.conf <<'EOF'
<?xml version="1.0"?>
<!DOCTYPE fontconfig SYSTEM "fonts.dtd">
<fontconfig>
	<alias binding="same"><family>Microsoft Sans Serif</family><prefer><family>Liberation Sans</family></prefer></alias>
	<alias binding="same"><family>sans-serif</family><prefer><family>Liberation Sans</family></prefer></alias>
</fontconfig>
EOF
fi

export MONO_IOMAP=all
export DOTNET_CLI_TELEMETRY_OPTOUT=1 DOTNET_NOLOGO=1

dotnet build QuaneRen.sln -nologo -v q -clp:NoSummary || { echo "build failed"; echo "0 passed, 1 failed"; exit 1; }
stubs/PtyShim/build.sh || { echo "pty shim failed"; echo "0 passed, 1 failed"; exit 1; }

tests/DataProviders.Tests/start-databases.sh || { echo "databases failed to start"; echo "0 passed, 1 failed"; exit 1; }
tests/DataProviders.Tests/start-fb-mysql.sh || { echo "database servers failed to start"; echo "0 passed, 1 failed"; exit 1; }
# The report viewer's site (tests/WebGate.Tests/SiteTests.cs) runs on nginx and fastcgi-mono-server4, which its test
# starts on 127.0.0.1 ports of its own; the package's nginx service (port 80 on every address) is stopped.
if ! command -v nginx >/dev/null 2>&1 || ! command -v fastcgi-mono-server4 >/dev/null 2>&1; then
	apt-get update -qq >/dev/null
	DEBIAN_FRONTEND=noninteractive apt-get install -y -qq nginx mono-fastcgi-server4 >/dev/null || { echo "site host failed to install"; echo "0 passed, 1 failed"; exit 1; }
	service nginx stop >/dev/null 2>&1 || true
fi

rm -rf TestResults
# Serial stand-ins run on pseudo-terminals: the shim lets Mono's SerialPort set their modem lines.
LD_PRELOAD="$PWD/stubs/PtyShim/bin/libptyshim.so" xvfb-run -a dotnet test QuaneRen.sln --no-build -nologo --logger trx --results-directory TestResults
rc=$?

# Mono 6.8 itself sometimes dies in a test host (a SIGSEGV while loading assemblies): such an assembly runs once more.
crashed=$(python3 - <<'PY'
import glob, os, re
for path in glob.glob('TestResults/*.trx'):
    text = open(path, encoding='utf-8-sig').read()
    m = re.search(r'Discovering: (\S+)', text)
    if 'Test host process crashed' in text and 'Native Crash Reporting' in text and m:
        os.remove(path)
        print(m.group(1))
    elif '<ResultSummary outcome="Failed">' in text and re.search(r'<Counters total="0"', text):
        print('ABORTED')  # a run that ended for another reason: not retried, and the run fails
PY
)
case "$crashed" in *ABORTED*) crashed=; rc=1;; esac
for name in $crashed; do
	echo "test host of $name crashed in Mono: running it again"
	LD_PRELOAD="$PWD/stubs/PtyShim/bin/libptyshim.so" xvfb-run -a dotnet test "tests/$name/$name.csproj" --no-build -nologo --logger trx --results-directory TestResults && rc=0 || { rc=1; break; }
done

read passed failed < <(python3 - <<'PY'
import glob, re
p = f = 0
for path in glob.glob('TestResults/*.trx'):
    m = re.search(r'<Counters [^>]*', open(path, encoding='utf-8-sig').read())
    if m:
        c = dict(re.findall(r'(\w+)="(\d+)"', m.group(0)))
        p += int(c.get('passed', 0)); f += int(c.get('failed', 0)) + int(c.get('error', 0)) + int(c.get('timeout', 0))
print(p, f)
PY
)
echo "$passed passed, $failed failed"
[ "$rc" -eq 0 ] && [ "$failed" -eq 0 ] && [ "$passed" -gt 0 ]
