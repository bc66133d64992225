#!/usr/bin/env python3
"""Stand-in for the maker's web server (updates.example, portal-one.example, portal-two.example,
port 7982). Answers each path from the data files beside it: /a/b/name -> data/name.json, and
/images/x.png -> data/images/x.png. Listens on 127.0.0.1 only. Usage: server.py [port]"""
import http.server, os, sys

DATA = os.path.join(os.path.dirname(os.path.abspath(__file__)), "data")

class Handler(http.server.BaseHTTPRequestHandler):
    def do_GET(self):
        path = self.path.split("?")[0].strip("/")
        name = path if path.startswith("images/") else os.path.basename(path) + ".json"
        file = os.path.normpath(os.path.join(DATA, name))
        if not file.startswith(DATA + os.sep) or not os.path.isfile(file):
            self.send_error(404)
            return
        with open(file, "rb") as f:
            body = f.read()
        self.send_response(200)
        self.send_header("Content-Type", "image/png" if file.endswith(".png") else "application/json")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def log_message(self, *args):
        pass

port = int(sys.argv[1]) if len(sys.argv) > 1 else 7982
http.server.ThreadingHTTPServer(("127.0.0.1", port), Handler).serve_forever()
