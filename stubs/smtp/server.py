# SMTP stand-in for the e-mail that GalsaTo sends (CommonMasters sendEmail): aiosmtpd on 127.0.0.1:2525 (SMTP_PORT), STARTTLS with
# tls/cert.pem, any login accepted; each message received is kept as it came, as a file mail/<time>.eml (SMTP_MAILDIR).
import os, signal, ssl, time
from aiosmtpd.controller import Controller
from aiosmtpd.smtp import AuthResult

here = os.path.dirname(os.path.abspath(__file__))
port = int(os.environ.get("SMTP_PORT", "2525"))
maildir = os.environ.get("SMTP_MAILDIR", os.path.join(here, "mail"))


class KeepMessage:
    async def handle_DATA(self, server, session, envelope):
        os.makedirs(maildir, exist_ok=True)
        with open(os.path.join(maildir, "%d.eml" % time.time_ns()), "wb") as f:
            f.write(envelope.original_content)
        return "250 Message accepted for delivery"


context = ssl.create_default_context(ssl.Purpose.CLIENT_AUTH)
context.load_cert_chain(os.path.join(here, "tls", "cert.pem"), os.path.join(here, "tls", "key.pem"))
controller = Controller(KeepMessage(), hostname="127.0.0.1", port=port, tls_context=context, require_starttls=True,
                        authenticator=lambda server, session, envelope, mechanism, data: AuthResult(success=True),
                        auth_require_tls=True)
controller.start()
print("ready on 127.0.0.1:%d, keeping messages in %s" % (port, maildir), flush=True)
signal.sigwait({signal.SIGINT, signal.SIGTERM})
controller.stop()
