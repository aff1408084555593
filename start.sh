#!/bin/bash
# Starts Combox (built by the README's test command) under Mono, with the device's stand-ins from
# stubs/ beside it, on the user's display; without one, on Xvfb with a window manager, which the
# window's activation needs.
here="$(cd "$(dirname "$0")" && pwd)"
export MONO_IOMAP=all
export MONO_HELP_VIEWER="$here/stubs/helpviewer"
if [ -z "$DISPLAY" ]; then
	export DISPLAY=:77
	Xvfb "$DISPLAY" -screen 0 240x320x24 >/dev/null 2>&1 &
	xvfb=$!
	sleep 1
	matchbox-window-manager -use_titlebar no >/dev/null 2>&1 &
	wm=$!
	trap 'kill $wm $xvfb' EXIT
fi
mono "$here/bin/Combox.exe" "$@"
