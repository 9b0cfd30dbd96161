#!/bin/sh
# Installer of the host agent (vchostd) that ShellCommandVCHostInstall and ShellCommandVCXenHostInstall upload and
# run on an ESX host or a Xen appliance:  vzboost|novzboost [-p port]
# Puts the uninstall scripts into /usr/libexec/vchostd and the agent's port into its file port; with vzboost it checks
# that the vzboost vmkernel module is loaded. Prints ERROR when it cannot install.
dir=/usr/libexec/vchostd
if ! mkdir -p "$dir" 2>/dev/null || ! touch "$dir/port" 2>/dev/null; then
	echo "ERROR: cannot write $dir"
	exit 1
fi
[ "$2" = "-p" ] && echo "$3" > "$dir/port"
printf '#!/bin/sh\nrm -f %s/vzboost\necho "vzboost uninstalled"\n' "$dir" > "$dir/vzboost_uninstall"
printf '#!/bin/sh\nrm -f %s/port\necho "daemon uninstalled"\n' "$dir" > "$dir/daemon_uninstall"
printf '#!/bin/sh\nrm -fr %s\necho "uninstalled"\n' "$dir" > "$dir/uninstall"
if [ "$1" = vzboost ]; then
	if vmkload_mod -l 2>/dev/null | grep -q '^vzboost'; then touch "$dir/vzboost"; else echo "vzboost vmkernel module not loaded"; fi
fi
echo "vchostd installed, port $(cat "$dir/port")"
