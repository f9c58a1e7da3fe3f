#!/bin/bash
# Stand-in for the printer: starts the CUPS daemon and adds a PDF printer "PDF" (cups-pdf backend, packages cups
# and printer-driver-cups-pdf) as the default printer, so Mono's printing finds an installed printer.
# Run as root. Printed jobs land as PDF files in ~/PDF of the printing user (/root/PDF for root).
set -e
if ! lpstat -r 2>/dev/null | grep -q "is running"; then
	mkdir -p /run/cups
	cupsd
	for i in $(seq 50); do
		lpstat -r 2>/dev/null | grep -q "is running" && break
		sleep 0.2
	done
fi
lpadmin -p PDF -E -v cups-pdf:/ -P /usr/share/ppd/cups-pdf/CUPS-PDF_opt.ppd
lpadmin -d PDF
lpstat -d
