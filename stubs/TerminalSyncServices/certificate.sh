#!/usr/bin/env bash
# Makes the sync server stand-in's certificate for localhost, once: its key where Mono's HttpListener
# looks for it, and the certificate among this user's trusted roots, so the terminal accepts it.
set -euo pipefail
folder="${XDG_CONFIG_HOME:-$HOME/.config}/.mono/httplistener"
[ -f "$folder/localhost.cer" ] && exit 0
mkdir -p "$folder"
makecert -r -a sha256 -n CN=localhost -sv "$folder/localhost.pvk" "$folder/localhost.cer" >/dev/null
openssl x509 -inform der -in "$folder/localhost.cer" -out "$folder/localhost.pem"
cert-sync --quiet --user "$folder/localhost.pem"
