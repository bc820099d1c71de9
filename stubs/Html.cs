// Stands in for Script#'s System.Html: the page's window and its location.
namespace System.Html;

public static class Window
{
    public static readonly Location Location = new Location();

    public static object Self { get { return Script.Literal("window"); } }

    public static int SetInterval(Action callback, int milliseconds)
    {
        return (int)(double)Script.Literal("setInterval({0}, {1})", callback, milliseconds);
    }

    public static void ClearInterval(int interval) { Script.Literal("clearInterval({0})", interval); }
}

public sealed class Location
{
    public string Href { set { Script.Literal("location.href = {0}", value); } }
    public string HostnameAndPort { get { return Get("host"); } }
    public string Pathname { get { return Get("pathname"); } }
    public string Protocol { get { return Get("protocol"); } }
    public string Search { get { return Get("search"); } }

    private static string Get(string name) { return (string)Script.Literal("location[{0}]", name); }
}
