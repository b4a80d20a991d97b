#!/usr/bin/env bash
# Builds everything and runs all tests under Xvfb, one at a time (Mono's WinForms wants one UI thread).
source "$(dirname "$0")/setup.sh"
runner="$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
xvfb-run -a mono "$runner" tests/bin/Debug/net48/NewsAddin.Tests.dll -parallel none
