# Sourced by test.sh and start.sh: installs what is missing, builds everything and starts the news
# feed stand-in, which is stopped by its process id when the calling script exits.
set -e
cd "$(dirname "${BASH_SOURCE[0]}")"
if ! command -v mono >/dev/null || ! command -v xvfb-run >/dev/null || ! command -v xdg-open >/dev/null ||
   [ ! -e /usr/share/zoneinfo/America/New_York ]; then
  SUDO=$([ "$(id -u)" = 0 ] || echo sudo)
  $SUDO apt-get update -qq
  DEBIAN_FRONTEND=noninteractive $SUDO apt-get install -y -qq mono-complete xvfb xdg-utils tzdata >/dev/null
fi
dotnet build -nologo -v q NewsAddin.slnx
NEWS_FEED_PORT=${NEWS_FEED_PORT:-8731}
mono stubs/NewsFeed/bin/Debug/net48/NewsFeed.exe "$NEWS_FEED_PORT" &
FEED_PID=$!
trap 'kill $FEED_PID' EXIT
until (exec 3<>"/dev/tcp/127.0.0.1/$NEWS_FEED_PORT") 2>/dev/null; do sleep 0.2; done
export NEWS_FEED_URL="http://127.0.0.1:$NEWS_FEED_PORT/rss/headline?s="
