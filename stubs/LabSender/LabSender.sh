#!/bin/sh
# Stand-in for the lab sender program that GlobalConfiguration.SenderPath names: it "sends" the
# files it is given by copying them into the outbox folder (LAB_OUTBOX, or ~/LabOutbox) with a
# receipt listing them, taking a few seconds as a transfer would.
outbox="${LAB_OUTBOX:-$HOME/LabOutbox}"
mkdir -p "$outbox" || exit 1
for f in "$@"; do
    f=$(printf '%s' "$f" | tr '\\' /)   # Windows-style paths from the program
    cp -r "$f" "$outbox/" && echo "$(date '+%F %T') sent $f" >> "$outbox/receipt.txt"
    sleep 1
done
