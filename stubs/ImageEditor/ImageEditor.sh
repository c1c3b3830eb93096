#!/bin/sh
# Stand-in for the image editor (Adobe Photoshop) that GlobalConfiguration.AdobePhotoshopPath names:
# it "edits" the page file it is given by turning its colours negative (ImageMagick), or, where
# ImageMagick is missing, by touching it, so that the album's folder watcher sees the file change.
# The program hands over Windows-style paths (backslashes); they are turned into native ones.
f=$(printf '%s' "$1" | tr '\\' /)
[ -f "$f" ] || { echo "usage: $0 FILE" >&2; exit 1; }
sleep 1
if command -v convert >/dev/null 2>&1; then
    convert "$f" -negate "$f"   # in place: the watcher sees a change of the file, not a rename onto it
else
    touch "$f"
fi
