// Stands in for Script#'s jQueryApi: each called member is handed to the page's real jQuery.
using System;

namespace jQueryApi;

public static class jQuery
{
    public static jQueryObject FromElement(object element) { return FromObject(element); }
    public static jQueryObject FromHtml(string html) { return FromObject(html); }
    public static jQueryObject FromObject(object o) { return Select(o, null); }
    public static jQueryObject Select(string selector) { return FromObject(selector); }
    public static jQueryObject Select(object selector, jQueryObject context)
    {
        return new jQueryObject(Script.Literal("jQuery({0}, {1})", selector, context));
    }
    public static void GetScript(string url) { Script.Literal("jQuery.getScript({0})", url); }
    public static void OnDocumentReady(Action callback) { Script.Literal("jQuery(() => {0}())", callback); }
}

public sealed class jQueryObject
{
    internal readonly object J;

    internal jQueryObject(object j) { J = j; }

    private object Call(string method, params object[] args) { return Script.Literal("{0}[{1}](...{2})", this, method, args); }
    private jQueryObject Q(string method, params object[] args) { return new jQueryObject(Call(method, args)); }

    public jQueryObject AddClass(string names) { return Q("addClass", names); }
    public jQueryObject Append(string html) { return Q("append", html); }
    public jQueryObject AppendTo(jQueryObject target) { return Q("appendTo", target); }
    public jQueryObject Attribute(string name, string value) { return Q("attr", name, value); }
    public jQueryObject Bind(string eventName, Action<jQueryEvent> handler)
    {
        // Every handler gets a new, empty jQueryEvent with nothing from the browser's event,
        // unlike Script#'s jQueryApi, whose event object carries the target and other data.
        return Q("bind", eventName, (Action<object>)(e => handler(new jQueryEvent())));
    }
    public jQueryObject Click(Action<jQueryEvent> handler) { return Bind("click", handler); }
    public jQueryObject CSS(Dictionary properties) { return Q("css", properties); }
    public jQueryObject CSS(string name, string value) { return Q("css", name, value); }
    public jQueryObject Each(Action<int, object> callback)
    {
        var elements = (object[])Call("toArray");
        for (var i = 0; i < elements.Length; i++)
            callback(i, elements[i]);
        return this;
    }
    public string GetAttribute(string name) { return (string)Call("attr", name); }
    public string GetCSS(string name) { return (string)Call("css", name); }
    public int GetHeight() { return (int)(double)Call("height"); }
    public string GetHtml() { return (string)Call("html"); }
    public string GetText() { return (string)Call("text"); }
    public string GetValue() { return (string)Call("val"); }
    public jQueryObject Html(string html) { return Q("html", html); }
    public jQueryObject InsertAfter(jQueryObject target) { return Q("insertAfter", target); }
    public jQueryObject Remove() { return Q("remove"); }
    public jQueryObject RemoveClass(string names) { return Q("removeClass", names); }
    public jQueryObject Unbind(string eventName) { return Q("unbind", eventName); }
    public jQueryObject Value(string value) { return Q("val", value); }
}

public sealed class jQueryEvent
{
}
