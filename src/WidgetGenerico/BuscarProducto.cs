/*
 * Signature through which BuscarDefinicion hands finished HTML text to subscribers.
 */
namespace WidgetGenerico
{
    public delegate void DelegateHayDefinicion(string Definicion);
}
