# Stand-in for the studio's web site: answers any GET with the sample supporters list beside it.
# Run: python3 stubs/SupportersSite/serve.py [PORT]  (default 8765), then start the app with
# http_proxy=http://127.0.0.1:PORT so its request for the list comes here.
import http.server, pathlib, sys

BODY = (pathlib.Path(__file__).parent / "supporters.txt").read_bytes()

class Handler(http.server.BaseHTTPRequestHandler):
    def do_GET(self):
        self.send_response(200)
        self.send_header("Content-Type", "text/plain; charset=utf-8")
        self.send_header("Content-Length", str(len(BODY)))
        self.end_headers()
        self.wfile.write(BODY)

http.server.HTTPServer(("127.0.0.1", int(sys.argv[1]) if len(sys.argv) > 1 else 8765), Handler).serve_forever()
