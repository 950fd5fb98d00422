#!/usr/bin/env bash
# Lays out a copy of the sample data folder (stubs/vfpdata) in the folder given: ft.exe and
# tables.sqlite built from tables.sql, with dates relative to today.
set -e
src="$(cd "$(dirname "$0")/../stubs/vfpdata" && pwd)"
mkdir -p "$1"
rm -f "$1/tables.sqlite"
cp "$src/ft.exe" "$1/ft.exe"
sqlite3 "$1/tables.sqlite" < "$src/tables.sql"
