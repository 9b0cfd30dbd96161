#!/bin/sh
# Runner script that ShellCommandRunerScript uploads and runs on the host: runs the shell code given, its errors with
# its output, and prints ERROR with the exit status when the code fails.
sh -c "$*" 2>&1
status=$?
[ "$status" -eq 0 ] || echo "ERROR: exit status $status"
