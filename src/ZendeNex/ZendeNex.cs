/*
 * Provides helpers for browser pages: Await, an ordered step queue, plus styles, stats pings,
 * storage and address helpers. The add methods only queue steps; Commit runs the first, and each
 * step must call Done once to start the next. Poll-based steps call Done from a setInterval timer
 * once their test passes. Storage writes each value as its type name, a space, and its JSON, so
 * Get can rebuild the same type.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Html;
using System.Linq;
using System.Text.Json;
using System.Web;
using jQueryApi;

namespace ZendeNex;

// Runs its steps one after another: each starts once the one before it is done.
public class Await
{
    /// <summary>
    /// Steps run in the order they were added; _next is the index of the next one to start.
    /// </summary>
    private readonly List<Action> _steps = new List<Action>();
    private int _next;

    public Await AddAw(Delegate fn, params object[] args)
    {
        // The Await itself is passed as the first argument, so AddAw(f, "x") calls f(this, "x").
        _steps.Add(delegate { fn.DynamicInvoke(args.Prepend(this).ToArray()); });
        return this;
    }

    /// <summary>
    /// Here fn itself must call Done when its work ends.
    /// </summary>
    public Await AddDl(Action<Await> fn) { return AddAw(fn); }
    /// <summary>
    /// Done is called as soon as fn returns, so fn must not call Done itself.
    /// </summary>
    public Await AddDx(Action<Await> fn) { return AddFn(delegate { fn(this); }); }
    public Await AddFn(Action fn) { return AddDl(delegate { fn(); Done(); }); }
    public Await Sleep(int ms) { return Poll(() => true, ms); }
    public Await WaitDx(Func<bool> test) { return Poll(test, 20); }
    /// <summary>
    /// Steps added after Commit still run if they are added before the chain reaches the end.
    /// </summary>
    public void Commit() { Done(); }

    public void Done()
    {
        // Each call starts exactly one step; calls made after the last step do nothing.
        if (_next < _steps.Count)
            _steps[_next++]();
    }

    private Await Poll(Func<bool> test, int ms)
    {
        return AddDl(delegate
        {
            // tmr is declared first so the callback can clear its own interval.
            var tmr = 0;
            tmr = Window.SetInterval(delegate
            {
                // The test is checked only on ticks, so even a test that is already true waits ms,
                // and Sleep(500) ends on the first tick.
                if (test())
                {
                    Window.ClearInterval(tmr);
                    Done();
                }
            }, ms);
        });
    }
}

public static class MyCss
{
    private static readonly HashSet<string> Added = new HashSet<string>();

    public static void AddStyleOnce(string key, string css)
    {
        // HashSet.Add returns false for a repeated key, so a later call with the same key adds
        // nothing, even if its css differs.
        if (Added.Add(key))
            jQuery.Select("head").Append("<style>" + css + "</style>");
    }
}

public abstract class PingItems
{
}

// Tells the site's stats server that an item happened.
public static class Snsb
{
    public static void Ping(string item)
    {
        // The image request only sends the ping; no response is read, and item is sent unencoded.
        Script.Literal("new Image().src = {0}", "/snsb/ping?item=" + item);
    }
}

// Keeps objects in the browser's local or session storage, with their type's name.
public static class Storage
{
    /// <summary>
    /// IncludeFields is needed because the data classes use public fields, which System.Text.Json
    /// skips by default.
    /// </summary>
    internal static readonly JsonSerializerOptions Json = new JsonSerializerOptions { IncludeFields = true };

    public static object GetLocal(string key) { return Get("localStorage", key); }
    public static object GetSession(string key) { return Get("sessionStorage", key); }
    public static void SetLocal(string key, object value) { Set("localStorage", key, value); }
    public static void SetSession(string key, object value) { Set("sessionStorage", key, value); }

    private static object Get(string storage, string key)
    {
        var item = (string)Script.Literal(storage + ".getItem({0})", key);
        if (item == null)
            return null;
        // Entries look like "BelriniaRetro.BelriniaListItem {\"text\":\"a\"}": the part before the
        // first space names the type, and the rest is JSON.
        var at = item.IndexOf(' ');
        return JsonSerializer.Deserialize(item.Substring(at + 1), Type.GetType(item.Substring(0, at)), Json);
    }

    private static void Set(string storage, string key, object value)
    {
        // value must not be null; its runtime type is what gets stored, through Type.ToString.
        var type = value.GetType();
        Script.Literal(storage + ".setItem({0}, {1})", key, type + " " + JsonSerializer.Serialize(value, type, Json));
    }
}

public static class UI
{
    public sealed class PositionObject
    {
        private jQueryObject _element;

        public static explicit operator PositionObject(jQueryObject element)
        {
            return new PositionObject { _element = element };
        }

        public void Position(PositionOptions options)
        {
            Script.Literal("{0}.position({1})", _element, options);
        }
    }

    public sealed class PositionOptions : Dictionary
    {
        public PositionOptions(params object[] nameValues) : base(nameValues) { }
    }
}

public static class Uri
{
    public static NameValueCollection QueryData
    {
        // The query is parsed again on each read, so it reflects the current location.
        get { return HttpUtility.ParseQueryString(Window.Location.Search); }
    }

    // Makes the address unique, so that the browser loads it anew.
    public static string Uniqueify(string url)
    {
        // "/a" becomes "/a?_=" plus the current milliseconds, and "/a?x=1" becomes "/a?x=1&_="
        // plus them.
        return url + (url.Contains("?") ? "&" : "?") + "_=" + Date.Now.GetTime();
    }
}
