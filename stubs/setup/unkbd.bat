#!/bin/sh
# Stand-in for the setup's unkbd.bat, which removes the keyboard software on Windows: says so, and
# adds the line to the file that STANDINS_LOG names, if any.
echo "unkbd.bat: remove the keyboard software" | tee -a "${STANDINS_LOG:-/dev/null}"
