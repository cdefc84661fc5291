/* Stand-in for Windows' user32.dll on Linux (Mono maps user32.dll here through each program's
   App.config). Only GetWindowLong and SetWindowLong, which the widgets call to keep their windows
   out of the task list: each window's values are kept in a small table. */
#include <stdint.h>

#define MAX_VALORES 256

static struct { intptr_t ventana; int indice; int valor; } valores[MAX_VALORES];
static int usados;

static int buscar(intptr_t ventana, int indice)
{
	for (int i = 0; i < usados; i++)
		if (valores[i].ventana == ventana && valores[i].indice == indice)
			return i;
	return -1;
}

int GetWindowLong(intptr_t ventana, int indice)
{
	int i = buscar(ventana, indice);
	return i < 0 ? 0 : valores[i].valor;
}

int SetWindowLong(intptr_t ventana, int indice, int valor)
{
	int i = buscar(ventana, indice);
	if (i < 0) {
		if (usados == MAX_VALORES)
			return 0;
		i = usados++;
		valores[i].ventana = ventana;
		valores[i].indice = indice;
		valores[i].valor = 0;
	}
	int anterior = valores[i].valor;
	valores[i].valor = valor;
	return anterior;
}
