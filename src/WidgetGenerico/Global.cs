/*
 * Holds two shared web address strings for widget code, exposed as static fields.
 */
namespace WidgetGenerico
{
    /// <summary>
    /// Summary description for global.
    /// </summary>
    public class Global
    {
        public Global()
        {
        }
        public static string logoURL = "http://www.widgetmaker.example";
        public static string organizacionURL = "http://www.widgetmaker.example/";
    }

}
