# GST portal stand-in (TaxPro GSP "authenticate") for GSTController: http.server on 127.0.0.1:8090 (GST_PORT).
# action=OTPREQUEST issues a new 6-digit OTP for the GSTIN and user and keeps it in otp/<gstin>_<username>.txt;
# action=AUTHTOKEN with that OTP answers status_cd "1" with a new auth_token, sek and expiry, any other OTP status_cd "0" and an error.
import base64, json, os, secrets, signal, sys
from http.server import HTTPServer, BaseHTTPRequestHandler
from threading import Thread
from urllib.parse import urlparse, parse_qs

here = os.path.dirname(os.path.abspath(__file__))
port = int(os.environ.get("GST_PORT", "8090"))
otpdir = os.path.join(here, "otp")


def error(code, message):
    return {"status_cd": "0", "error": {"error_cd": code, "message": message}}


def authenticate(q):
    gstin, user = q.get("gstin", ""), q.get("username", "")
    if not (q.get("aspid") and q.get("password")):
        return error("AUTH4031", "Invalid ASP id or password")
    if not gstin or not user or "/" in gstin + user:
        return error("AUTH4032", "GSTIN and username are required")
    path = os.path.join(otpdir, "%s_%s.txt" % (gstin, user))
    if q.get("action") == "OTPREQUEST":
        os.makedirs(otpdir, exist_ok=True)
        with open(path, "w") as f:
            f.write("%06d" % secrets.randbelow(1000000))
        return {"status_cd": "1"}
    if q.get("action") == "AUTHTOKEN":
        if not os.path.exists(path) or open(path).read() != q.get("OTP", ""):
            return error("AUTH4033", "Invalid OTP")
        os.remove(path)
        return {"status_cd": "1", "auth_token": secrets.token_hex(16),
                "sek": base64.b64encode(secrets.token_bytes(32)).decode(), "expiry": "360"}
    return error("AUTH4030", "Unknown action")


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlparse(self.path)
        if not url.path.endswith("/authenticate"):
            self.send_error(404)
            return
        body = json.dumps(authenticate({k: v[0] for k, v in parse_qs(url.query).items()})).encode()
        self.send_response(200)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


server = HTTPServer(("127.0.0.1", port), Handler)
Thread(target=server.serve_forever, daemon=True).start()
print("ready on 127.0.0.1:%d, keeping OTPs in %s" % (port, otpdir), flush=True)
signal.sigwait({signal.SIGINT, signal.SIGTERM})
server.shutdown()
