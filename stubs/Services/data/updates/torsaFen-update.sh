#!/bin/sh
# Stand-in update package: the update server offers no real release.
echo "torsaFen update stand-in: nothing to install."
