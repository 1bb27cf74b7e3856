#!/bin/bash
# Stand-in setup for the imaging program the log book needs (VixWin.IsVixWinPlatinumInstalled):
# builds the stand-in host exe (file version 2) if needed, enters it in Mono's registry under
# HKLM App Paths\VixWin2000, and sets HKCU Preferences\Language (default lngengls.dll) and
# Database\LastPath = <folder>, the archive the log book lists.
# Usage: bash stubs/VixWin/register.sh <archive folder> [language file]
set -e
[ -d "$1" ] || { echo "usage: $0 <archive folder> [language file]" >&2; exit 1; }
here=$(cd "$(dirname "$0")" && pwd)
folder=$(cd "$1" && pwd)
exe="$here/bin/register/VixWin.exe"
[ -f "$exe" ] || dotnet build "$here/VixWin.csproj" -nologo -v q -p:OutputPath=bin/register/ -p:IntermediateOutputPath=obj/register/ >&2
csharp -e "
Microsoft.Win32.Registry.SetValue(@\"HKEY_LOCAL_MACHINE\Software\Microsoft\Windows\CurrentVersion\App Paths\VixWin2000\", \"\", @\"$exe\");
Microsoft.Win32.Registry.SetValue(@\"HKEY_CURRENT_USER\Software\Caldavo\VixWin32\Preferences\", \"Language\", @\"${2:-lngengls.dll}\");
Microsoft.Win32.Registry.SetValue(@\"HKEY_CURRENT_USER\Software\Caldavo\VixWin32\Database\", \"LastPath\", @\"$folder\");"
echo "VixWin stand-in registered: $exe, archive $folder"
