#!/bin/sh
# Stand-in for the setup's kbd.bat, which installs the keyboard software on Windows: says so, and
# adds the line to the file that STANDINS_LOG names, if any.
echo "kbd.bat: install the keyboard software" | tee -a "${STANDINS_LOG:-/dev/null}"
