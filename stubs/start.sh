#!/usr/bin/env bash
# Starts the Code Store add-in as Visual Studio would: builds if needed, puts the add-in in the
# stand-in's AddIns folder, serves the Code Store server stand-in (stubs/server) on 127.0.0.1 and
# runs the Visual Studio stand-in with a sample solution of a C# and a C++ project.
# Needs a display (DISPLAY, or xvfb-run -a in front). CODESTORE_PORT sets the server's port.
set -e
cd "$(dirname "$0")/.."
export MONO_IOMAP=all
dotnet build CodeStore.slnx -v q -nologo | grep -E "error|Warn|Elapsed" || true
host=stubs/VisualStudio/bin/Debug/net48
addin=$PWD/$host/AddIns
mkdir -p "$addin" stubs/server/components
cp Telrivio/bin/Debug/net48/*.dll "$addin/"
# the components that the catalogue offers, built by this repo
cp Telrivio/bin/Debug/net48/CodeStore.dll stubs/Office/bin/Debug/net48/office.dll stubs/server/components/
python3 - <<'PY'
import zipfile
with zipfile.ZipFile("stubs/server/components/CollapsibleSplitter.zip", "w") as z:
    z.write("stubs/Furty/bin/Debug/net48/CollapsibleSplitter.dll", "CollapsibleSplitter.dll")
    z.write("stubs/Furty/CollapsibleSplitter.cs", "src/CollapsibleSplitter.cs")
PY
port=${CODESTORE_PORT:-8765}
if [ ! -f "$addin/codestore.options" ]; then
  cat > "$addin/codestore.options" <<XML
<?xml version="1.0" encoding="utf-8"?>
<Options>
  <ServerUrl>http://127.0.0.1:$port/</ServerUrl>
  <LocalPath>$addin/Downloads\\</LocalPath>
  <UseProxy>false</UseProxy>
  <BypassProxyOnLocal>false</BypassProxyOnLocal>
  <ProxyAuthorisation>false</ProxyAuthorisation>
  <ProxyAddress />
  <ProxyPort>0</ProxyPort>
  <ProxyUser />
  <ProxyPassword />
</Options>
XML
fi
python3 -m http.server "$port" --bind 127.0.0.1 --directory stubs/server > /dev/null 2>&1 &
server=$!
trap 'kill $server' EXIT
mono "$host/devenv.exe" stubs/sample/WinApp.csproj stubs/sample/Native.vcproj
