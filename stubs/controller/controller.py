#!/usr/bin/python3
# Stand-in for the robot controller's FTP server, which landerel deploys to: Debian's pyftpdlib
# on 127.0.0.1 port 21, with the login SDKFileTransfer uses and the controller's layout under
# ROOT: hd0a/system.dir names the current system, SYS1, and hd0a/SYS1/ receives the files.
# Usage: controller.py ROOT [PASSWORD]  (another password makes the login fail)
import os
import sys

from pyftpdlib.authorizers import DummyAuthorizer
from pyftpdlib.handlers import DTPHandler, FTPHandler
from pyftpdlib.servers import FTPServer


class BinaryDTPHandler(DTPHandler):
    # The controller stores and sends files byte for byte, whatever the transfer type.
    def _posix_ascii_data_wrapper(self, chunk):
        return chunk


root = os.path.abspath(sys.argv[1])
os.makedirs(os.path.join(root, 'hd0a', 'SYS1'), exist_ok=True)
with open(os.path.join(root, 'hd0a', 'system.dir'), 'w') as f:
    f.write('SYS1')

authorizer = DummyAuthorizer()
password = sys.argv[2] if len(sys.argv) > 2 else 'PASSWORD_PLACEHOLDER'
authorizer.add_user('Default User', password, root, perm='elradfmw')
FTPHandler.authorizer = authorizer
FTPHandler.dtp_handler = BinaryDTPHandler
FTPServer(('127.0.0.1', 21), FTPHandler).serve_forever()
