#!/usr/bin/env python3
"""Stand-in for the FS ATC Chatter update servers, which cannot be reached from here.

HTTPS (port 443, for updates.example): /FS-ATC-Chatter.json, sent as it stands in the folder.
HTTP (port 80, for downloads.example), under /Updates/X-ATC-Chatter/: ManifestVersion.txt and
ClipTags.csv as they stand in the folder, ClipManifest.txt listed from the clips present at
<folder>/Regions/<region>/Controllers/<controller>/<file>.mp3, and each of those clips with every
byte inverted (bitwise NOT), which is the download format. Anything else is 404.
Stops by itself after --minutes, or when killed (stop.sh).
"""
import argparse, http.server, pathlib, ssl, threading, time, urllib.parse

parser = argparse.ArgumentParser()
parser.add_argument('folder')
parser.add_argument('--cert', required=True)
parser.add_argument('--key', required=True)
parser.add_argument('--minutes', type=float, default=60)
args = parser.parse_args()
root = pathlib.Path(args.folder).resolve()
PREFIX = '/Updates/X-ATC-Chatter/'
INVERT = bytes(255 - i for i in range(256))


def clips():
    return sorted(p.relative_to(root).as_posix() for p in root.glob('Regions/*/Controllers/*/*.mp3'))


def read(name):
    path = root / name
    return path.read_bytes() if path.is_file() else None


class Handler(http.server.BaseHTTPRequestHandler):
    def do_GET(self):
        path = urllib.parse.unquote(urllib.parse.urlsplit(self.path).path)
        name = path[len(PREFIX):] if path.startswith(PREFIX) else None
        body, ctype = None, 'text/plain; charset=utf-8'
        if isinstance(self.connection, ssl.SSLSocket):
            if path == '/FS-ATC-Chatter.json':
                body, ctype = read('FS-ATC-Chatter.json'), 'application/json'
        elif name in ('ManifestVersion.txt', 'ClipTags.csv'):
            body = read(name)
        elif name == 'ClipManifest.txt':
            body = ''.join(c + '\n' for c in clips()).encode()
        elif name in clips():
            body, ctype = read(name).translate(INVERT), 'application/octet-stream'
        if body is None:
            self.send_error(404)
            return
        self.send_response(200)
        self.send_header('Content-Type', ctype)
        self.send_header('Content-Length', str(len(body)))
        self.end_headers()
        self.wfile.write(body)


https = http.server.ThreadingHTTPServer(('', 443), Handler)
context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
context.load_cert_chain(args.cert, args.key)
https.socket = context.wrap_socket(https.socket, server_side=True)
plain = http.server.ThreadingHTTPServer(('', 80), Handler)
for server in (https, plain):
    threading.Thread(target=server.serve_forever, daemon=True).start()
print(f'Serving {root} for {args.minutes} minutes', flush=True)
time.sleep(args.minutes * 60)
