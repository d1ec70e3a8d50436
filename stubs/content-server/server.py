"""Stand-in for the maker's content server behind GenericManager.Domain, which can't be had here.

Usage: python3 server.py PORT RELEASES_FOLDER

It answers GET {lang}/api/v1/contents/{id}?latest&... for a content ID whose folder
RELEASES_FOLDER/{id} holds release files named by their version (1.2.0.0.zip, say): the highest
version, with that file's real MD5 and size, a link to it, and a page link
relative to the domain; 404 for an unknown ID. A request in proxy form (an absolute URL) is
taken as well as a plain one, so the program reaches it through the http_proxy setting.
"""
import hashlib
import json
import os
import re
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import unquote, urlsplit

VERSION_FILE = re.compile(r"^(\d+)\.(\d+)\.(\d+)\.(\d+)\.[^.]+$")


def latest_release(folder):
    """Returns (version tuple, file name) of the highest version in the folder, or None."""
    if not os.path.isdir(folder):
        return None
    releases = [(tuple(int(part) for part in match.groups()), name)
                for name in os.listdir(folder) for match in [VERSION_FILE.match(name)] if match]
    return max(releases) if releases else None


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlsplit(self.path)
        path = unquote(url.path)
        content = re.fullmatch(r"/([a-z]{2})/api/v1/contents/([^/]+)", path)
        if content:
            self.send_content(content.group(1), content.group(2))
        else:
            self.send_error(404)

    def send_content(self, language, content_id):
        release = latest_release(os.path.join(self.server.releases, content_id))
        if release is None:
            self.send_error(404)
            return
        version, name = release
        with open(os.path.join(self.server.releases, content_id, name), "rb") as file:
            data = file.read()
        host = self.headers.get("Host", "127.0.0.1")
        body = json.dumps({
            "page_link": "%s/contents/%s" % (language, content_id),
            "file": {
                "link": "http://%s/releases/%s/%s" % (host, content_id, name),
                "md5": hashlib.md5(data).hexdigest(),
                "size": len(data),
                "version": dict(zip(("major", "minor", "build", "revision"), version)),
            },
        }).encode()
        self.send_response(200)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


def main():
    server = ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler)
    server.releases = sys.argv[2]
    print("content server on 127.0.0.1:%d" % server.server_port, flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
