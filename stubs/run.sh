#!/usr/bin/env bash
# Installs what the project needs, builds it, starts the stand-ins for the printer (CUPS with the
# cups-pdf queue "PDF", whose jobs land as PDF files in $HOME/PDF) and for the SMTP server
# (smtp_server.py on localhost:25, storing messages in $MAILDIR), then runs the tests or the program.
#   bash stubs/run.sh test    all the tests, under Xvfb
#   bash stubs/run.sh start   the program, on $DISPLAY or on a new Xvfb
set -e
cd "$(dirname "$0")/.."
MAILDIR=/tmp/PDFApplication-mail
export MONO_IOMAP=all

missing=""
for p in mono-complete libgdiplus xvfb xauth libxtst6 cups printer-driver-cups-pdf python3-aiosmtpd xdg-utils openssl ca-certificates; do
    dpkg -s "$p" >/dev/null 2>&1 || missing="$missing $p"
done
if [ -n "$missing" ]; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y $missing
fi

dotnet build tests/PDFApplication.Tests -nologo -v q

# Printer stand-in.
pgrep -x cupsd >/dev/null || cupsd
for i in $(seq 20); do lpstat -r >/dev/null 2>&1 && break; sleep 0.5; done
lpadmin -p PDF -v cups-pdf:/ -E -P /usr/share/ppd/cups-pdf/CUPS-PDF_opt.ppd
lpadmin -d PDF

# SMTP stand-in, with a certificate for localhost that Mono trusts.
cert=/usr/local/share/ca-certificates/pdfapplication-smtp.crt
if [ ! -f "$cert" ]; then
    openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj /CN=localhost -addext subjectAltName=DNS:localhost \
        -keyout /usr/local/share/pdfapplication-smtp.key -out "$cert" 2>/dev/null
    update-ca-certificates >/dev/null
fi
if ! pgrep -f stubs/smtp_server.py >/dev/null; then
    setsid /usr/bin/python3 stubs/smtp_server.py "$cert" /usr/local/share/pdfapplication-smtp.key "$MAILDIR" >/tmp/PDFApplication-smtp.log 2>&1 < /dev/null &
    sleep 1
fi

case "$1" in
    test)
        out=$(mktemp)
        xvfb-run -a -s "-screen 0 1280x1024x24" mono ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe \
            tests/PDFApplication.Tests/bin/Debug/net48/PDFApplication.Tests.dll -noshadow -noappdomain -parallel none | tee "$out"
        status=${PIPESTATUS[0]}
        grep -o 'Total: [0-9]*, Errors: [0-9]*, Failed: [0-9]*' "$out" | tail -1 |
            awk -F'[:,] *' '{ print $2 - $4 - $6 " passed, " $4 + $6 " failed" }'
        exit $status ;;
    start)
        bin=src/bin/Debug/net48
        # The SMTP server setting points at the stand-in.
        sed -i 's#<value>smtp.yandex.ru</value>#<value>localhost</value>#' $bin/PDFApplication.exe.config
        if [ -n "$DISPLAY" ]; then exec mono $bin/PDFApplication.exe; fi
        exec xvfb-run -a -s "-screen 0 1280x1024x24" mono $bin/PDFApplication.exe ;;
esac
