#!/usr/bin/env bash
# Starts the example host: two frame windows with a news window in each.
source "$(dirname "$0")/setup.sh"
mono example/bin/Debug/net48/ExampleHost.exe "$@"
