#!/bin/sh
# Run by SetupFSM's OK (through the native CreateProcess) with the staged CompanyData.txt and
# the target's ConstructDirs.cmd: copies the staged configuration, the files beside the first,
# into the target folder, the folder of the second.
cp -- "$(dirname "$1")"/* "$(dirname "$2")"/
