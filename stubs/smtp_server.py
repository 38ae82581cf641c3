# SMTP stand-in for the server that DevelopConnect sends to (smtp.yandex.ru cannot be reached
# from here). It offers STARTTLS and AUTH, accepts any login, and stores every message it
# receives in a Maildir, so that a run can read each one back.
import ssl
import sys
import time

from aiosmtpd.controller import Controller
from aiosmtpd.handlers import Mailbox
from aiosmtpd.smtp import AuthResult

cert, key, maildir = sys.argv[1], sys.argv[2], sys.argv[3]

# Mono's SmtpClient offers only TLS 1.0 on STARTTLS.
context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
context.minimum_version = ssl.TLSVersion.TLSv1
context.set_ciphers("DEFAULT:@SECLEVEL=0")
context.load_cert_chain(cert, key)


def accept_login(server, session, envelope, mechanism, auth_data):
    return AuthResult(success=True)


controller = Controller(Mailbox(maildir), hostname="127.0.0.1", port=25, tls_context=context,
                        require_starttls=True, authenticator=accept_login, auth_require_tls=True)
controller.start()
while True:
    time.sleep(3600)
