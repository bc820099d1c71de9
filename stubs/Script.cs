// Stands in for Script#'s mscorlib extras (Script.Literal, Date, Dictionary, string.Substr):
// calls are handed to the page through [JSImport] and ss.js.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.JavaScript;

namespace System;

public static partial class Script
{
    public static object Literal(string script, params object[] args)
    {
        return Lit(script, Array.ConvertAll(args, ToScript));
    }

    private static object ToScript(object value)
    {
        switch (value)
        {
            case jQueryApi.jQueryObject q: return q.J;
            case object[] a: return Array.ConvertAll(a, ToScript);
            case Dictionary<string, object> d: return Literal("Object.fromEntries({0})", (object)d.Select(p => new[] { p.Key, p.Value }).ToArray());
            case Action a: return Fn(o => a());
            case Action<object> f: return Fn(f);
            default: return value;
        }
    }

    [JSImport("lit", "ss")]
    [return: JSMarshalAs<JSType.Any>]
    private static partial object Lit(string script, [JSMarshalAs<JSType.Array<JSType.Any>>] object[] args);

    [JSImport("fn", "ss")]
    private static partial JSObject Fn([JSMarshalAs<JSType.Function<JSType.Any>>] Action<object> f);
}

public sealed class Date
{
    private readonly double _time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

    public static Date Now { get { return new Date(); } }

    public double GetTime() { return _time; }
}

// A script object, made of names and values.
public class Dictionary : Dictionary<string, object>
{
    public Dictionary(params object[] nameValues)
    {
        for (var i = 0; i < nameValues.Length; i += 2)
            this[(string)nameValues[i]] = nameValues[i + 1];
    }
}

public static class StringExtensions
{
    public static string Substr(this string s, int start) { return s.Substring(start); }
}
