#!/bin/sh
# MTP upload helper that ShellCommandMTPHostUpload uploads and runs on a Linux host: makes the folder of the migration
# tool package (the folder named, else /tmp/mtp), to which the capture's parameters file goes.
dir=${1:-/tmp/mtp}
if mkdir -p "$dir" 2>/dev/null; then echo "$dir"; else echo "ERROR: cannot create $dir"; fi
