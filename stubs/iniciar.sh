#!/bin/bash
# Arranca un widget como lo arranca el panel (BPANEL=1 si no se da otro argumento), con los
# stand-ins de stubs/: el servidor local como http_proxy (puerto SERVIDOR_PUERTO, 8099 si no), el
# xdg-open que imprime la URL y, si no hay DISPLAY, un Xvfb propio.
# Uso: stubs/iniciar.sh WidgetGenerico|WidgetRSS|ValreBex [BPANEL=n|BLOADER=n]
cd "$(dirname "$0")/.."
programa=$1
argumento=${2:-BPANEL=1}
puerto=${SERVIDOR_PUERTO:-8099}
if ! (exec 3<>/dev/tcp/127.0.0.1/$puerto) 2>/dev/null; then
	mono bin/Servidor/Servidor.exe "$puerto" > "${TMPDIR:-/tmp}/servidor-widgets.log" 2>&1 &
	sleep 1
fi
export PATH="$PWD/stubs/bin:$PATH" MONO_IOMAP=all http_proxy="http://127.0.0.1:$puerto/"
if [ -z "${DISPLAY:-}" ]; then
	exec xvfb-run -a -s "-screen 0 1280x1024x24" mono "bin/$programa/$programa.exe" "$argumento"
fi
exec mono "bin/$programa/$programa.exe" "$argumento"
