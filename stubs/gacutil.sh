#!/bin/sh
# Stand-in for the gacutil.exe that the product ships in its data folder: copy it there under
# that name. For "/i <assembly>" it copies the assembly into a gac folder beside itself. The path
# comes with the backslashes that InstallGAC writes, so they are mapped here.
[ "$1" = "/i" ] || exit 1
assembly=$(printf '%s' "$2" | tr '\\' '/')
mkdir -p "$(dirname "$0")/gac"
cp "$assembly" "$(dirname "$0")/gac/"
