#!/bin/bash
# Starts the desktop client (bin/MidaRen.exe), under Xvfb where there is no display.
here=$(cd "$(dirname "$0")/.." && pwd)

# TheDoData.CheckNetframework reads the .NET version from the registry, which under Mono is a
# folder of files: record there the newest .NET Framework profile this Mono provides.
ver=$(ls /usr/lib/mono | sed -n 's/^\(4\.[0-9.]*\)-api$/\1/p' | sort -V | tail -1)
key="/etc/mono/registry/LocalMachine/software/microsoft/net framework setup/ndp/v4/full"
mkdir -p "$key"
printf '<values>\n<value name="Version"\ntype="string">%s</value>\n</values>\n' "$ver" > "$key/values.xml"

cd "$here/bin"
export MONO_IOMAP=all
if [ -n "$DISPLAY" ]; then exec mono MidaRen.exe; else exec xvfb-run -a mono MidaRen.exe; fi
