#!/bin/sh
# File-size helper that ShellCommandGetFileSize uploads and runs on the host: prints the size in bytes of the file named.
stat -L -c %s -- "$1" 2>/dev/null || { echo "$0: $1: No such file or directory"; exit 1; }
