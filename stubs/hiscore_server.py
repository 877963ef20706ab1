# A plain stand-in for the game's hiscore server: it listens on 127.0.0.1 at the port given,
# prints each submitted form and answers 200.
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import parse_qs


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        print(parse_qs(self.rfile.read(int(self.headers["Content-Length"])).decode()), flush=True)
        self.send_response(200)
        self.end_headers()


HTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
