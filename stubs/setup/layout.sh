#!/bin/sh
# Lays out a setup folder for running the built Install.exe here with the stand-ins of this folder,
# under the names the program looks for. Mono finds a path written with backslashes under its
# literal name, then starts it with the backslashes turned into slashes, so each such name is a
# link to the file at the slash path. c:\hp\unkbd.bat stands where uninstall copies it on Windows;
# program.txt lists programs without the Visual C++ 2005 runtime, so install runs its installer.
# Usage: sh stubs/setup/layout.sh <folder>
set -e
here=$(dirname "$0")
mkdir -p "$1/C:/WINDOWS" "$1/Ocx" "$1/c:/hp" "$1/c:/hp\\"
cp "$here/../../InstallerUtility/bin/Debug/net48/Install.exe" "$here/kbd.bat" "$here/unkbd.bat" "$1"
cp "$here/REGEDIT.EXE" "$1/C:/WINDOWS/"
cp "$here/vcredist_x86.exe" "$1/Ocx/"
cp "$here/unkbd.bat" "$1/c:/hp/"
cd "$1"
ln -sf C:/WINDOWS/REGEDIT.EXE 'C:\WINDOWS\REGEDIT.EXE'
ln -sf Ocx/vcredist_x86.exe 'Ocx\vcredist_x86.exe'
ln -sf c:/hp/unkbd.bat 'c:\hp\unkbd.bat'
echo "Microsoft .NET Framework 4.8" > program.txt
