#!/bin/sh
# File-exists helper that ShellCommandIfFileExist uploads and runs on the host: prints OK when the file named exists,
# else ERROR.
if [ -e "$1" ]; then echo OK; else echo "ERROR: $1 does not exist"; fi
