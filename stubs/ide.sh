#!/bin/sh
# Stand-in for the Visual Studio IDE executables that InstallTemplates starts (devenv.exe,
# WDExpress.exe, VWDExpress.exe, VSWinExpress.exe, VCSExpress.exe, VBExpress.exe): copy it into an
# IDE folder under those names. Started with /installvstemplates, it rebuilds a plain template
# cache: the names of the template zips under its ItemTemplates folder (its edition's subfolder
# for the Express editions), one a line, in <name>.cache beside itself.
[ "$1" = "/installvstemplates" ] || exit 1
dir=$(dirname "$0")
name=$(basename "$0" .exe)
templates="$dir/$name/ItemTemplates"
[ "$name" = devenv ] && templates="$dir/ItemTemplates"
find "$templates" -name '*.zip' -printf '%P\n' 2>/dev/null | sort > "$dir/$name.cache.$$"
mv "$dir/$name.cache.$$" "$dir/$name.cache"
