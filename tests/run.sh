#!/bin/bash
# Ejecuta las pruebas (ya compiladas con dotnet build Widgets.slnx) bajo mono, dentro de xvfb-run.
# Cada programa carga su propio Complementos.dll, así que las pruebas que lo cargan en este proceso
# van en una ejecución aparte por programa.
# Un solo Xvfb para las cuatro ejecuciones: con uno por ejecución, el siguiente podía tomar el número
# de pantalla del anterior mientras este se cerraba, y mono no abría la pantalla.
cd "$(dirname "$0")/.."
[ -n "${PRUEBAS_XVFB:-}" ] || PRUEBAS_XVFB=1 exec xvfb-run -a -s "-screen 0 1280x1024x24 -noreset" bash tests/run.sh
consola="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
export MONO_IOMAP=all
pasadas=0 falladas=0 estado=0
for filtro in "-notrait Programa=WidgetGenerico -notrait Programa=WidgetRSS -notrait Programa=ValreBex" \
	"-trait Programa=WidgetGenerico" "-trait Programa=WidgetRSS" "-trait Programa=ValreBex"; do
	salida=$(mono "$consola" bin/Widgets.Tests/Widgets.Tests.dll \
		-noshadow -noappdomain -parallel none $filtro 2>&1) || estado=1
	echo "$salida" | grep -v -E "^(Poner engranaje|-->|X11 Error|  (Error|Request|Resource ID|Serial|Hwnd|Control):|  +at )"
	resumen=$(echo "$salida" | grep -E "Total: [0-9]+" | tail -1)
	total=$(echo "$resumen" | sed -E 's/.*Total: ([0-9]+).*/\1/')
	fallos=$(echo "$resumen" | sed -E 's/.*Errors: ([0-9]+), Failed: ([0-9]+).*/\1+\2/')
	[ -n "$total" ] || { estado=1; continue; }
	falladas=$((falladas + fallos))
	pasadas=$((pasadas + total - fallos))
done
echo "$pasadas passed, $falladas failed"
[ "$falladas" -eq 0 ] && [ "$pasadas" -gt 0 ] || estado=1
exit $estado
