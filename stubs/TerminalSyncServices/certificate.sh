#!/usr/bin/env bash
# Makes the sync server stand-in's certificate for localhost, once: with its key where Mono's
# HttpListener looks for them, and among this user's trusted roots, so the terminal accepts it.
set -euo pipefail
folder="${XDG_CONFIG_HOME:-$HOME/.config}/.mono/httplistener"
[ -f "$folder/localhost.cer" ] && exit 0
mkdir -p "$folder"
cd "$folder"
# Mono's TLS can't load a key whose private exponent or CRT values are a byte short, so such a
# key is made again.
until openssl genrsa -traditional -out localhost.key 2048 2>/dev/null &&
    openssl asn1parse -in localhost.key | awk '/INTEGER/ { n++; split($0, l, "l="); if (n == 4 && l[3] + 0 < 256 || n > 5 && l[3] + 0 < 128) short = 1 } END { exit short }'
do :; done
openssl req -x509 -key localhost.key -out localhost.pem -subj /CN=localhost -days 3650
openssl rsa -in localhost.key -outform PVK -pvk-none -out localhost.pvk 2>/dev/null
cert-sync --quiet --user localhost.pem
openssl x509 -in localhost.pem -outform der -out localhost.cer
