#!/usr/bin/env python3
"""Stand-in for the favicon web services GarnoRen asks (appSettings FaviconService1..3).

Answers GET /<host name> (any path; the last part, or ?url=, names the host) with a 32x32 PNG
drawn for that host name: a frame and a fill whose colours come from the name.
Usage: favicon_service.py PORT   (listens on 127.0.0.1)
"""
import hashlib, struct, sys, zlib
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import urlparse, parse_qs


def png_for(host):
    digest = hashlib.sha1(host.encode()).digest()
    fill, frame = digest[0:3], digest[3:6]
    size = 32
    rows = b""
    for y in range(size):
        row = b"\x00"
        for x in range(size):
            row += bytes(frame) if x < 3 or y < 3 or x >= size - 3 or y >= size - 3 else bytes(fill)
        rows += row

    def chunk(kind, data):
        return struct.pack(">I", len(data)) + kind + data + struct.pack(">I", zlib.crc32(kind + data) & 0xFFFFFFFF)

    return (b"\x89PNG\r\n\x1a\n" + chunk(b"IHDR", struct.pack(">IIBBBBB", size, size, 8, 2, 0, 0, 0))
            + chunk(b"IDAT", zlib.compress(rows)) + chunk(b"IEND", b""))


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlparse(self.path)
        host = parse_qs(url.query).get("url", [url.path.rstrip("/").split("/")[-1]])[0]
        if not host:
            self.send_error(404)
            return
        body = png_for(host)
        self.send_response(200)
        self.send_header("Content-Type", "image/png")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


if __name__ == "__main__":
    HTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
