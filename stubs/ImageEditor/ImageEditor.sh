#!/bin/sh
# Stand-in for the image editor (Adobe Photoshop) that GlobalConfiguration.AdobePhotoshopPath names:
# it "edits" the page file it is given by turning its colours negative (ImageMagick), or, where
# ImageMagick is missing, by touching it, so that the album's folder watcher sees the file change.
[ -f "$1" ] || { echo "usage: $0 FILE" >&2; exit 1; }
sleep 1
if command -v convert >/dev/null 2>&1; then
    convert "$1" -negate "$1.tmp" && mv "$1.tmp" "$1"
else
    touch "$1"
fi
