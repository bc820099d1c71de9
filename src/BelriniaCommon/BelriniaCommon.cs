using System;
using jQueryApi;
using ZendeNex;

namespace BelriniaCommon;

// The site is loaded once the page's document is ready.
public static class BelriniaSite
{
    public static void Load()
    {
        jQuery.OnDocumentReady(delegate { NsbSite.IsReady = true; });
    }
}

public static class NsbSite
{
    public static bool IsReady;

    /// <summary>
    /// Checks IsReady every 20 ms, first after 20 ms, and continues aw once it is true; until then
    /// aw waits.
    /// </summary>
    public static void ReadyAw(Await aw)
    {
        new Await()
        .WaitDx(() => IsReady)
        .AddFn(aw.Done)
        .Commit();
    }
}

public static class BrowserUser
{
    // Waits until this page holds the browser's session lock; it keeps it while it is open.
    public static void WaitSessionLockAw(Await aw)
    {
        // The promise that never settles is what keeps the lock, so another page that asks for it
        // waits here until this one closes.
        Script.Literal("navigator.locks.request('BelriniaSession', () => { {0}(); return new Promise(() => {}); })", (Action)aw.Done);
    }
}

public static class GameCommon
{
    public static void Init()
    {
        jQuery.Select("#Game").Html("");
    }
}

public static class Project
{
    public static class Config
    {
        public static bool AllLoaded;
    }
}

public static class TinyMce
{
    private const string ScriptUrl = "/lib/tinymce.min.js";

    public static readonly Dictionary ListEdit = new Dictionary(
        "script_url", ScriptUrl,
        "base_url", "/lib",
        "suffix", ".min",
        "menubar", false,
        "plugins", "lists",
        "toolbar", "numlist bullist");

    public static void Preload()
    {
        jQuery.GetScript(ScriptUrl);
    }

    public static void InitAw(Await aw, string selector, Dictionary options)
    {
        // options is changed in place: its oninit becomes this aw's Done, replacing any set
        // before.
        options["oninit"] = (Action)aw.Done;
        Script.Literal("{0}.tinymce({1})", jQuery.Select(selector), options);
    }

    // The tags in the editor of that id, or where it has none, in the element of that id.
    public static jQueryObject MceElements(string tag, string editorId)
    {
        return jQuery.Select(tag, jQuery.FromObject(Script.Literal("tinymce.get({0}) ? tinymce.get({0}).getBody() : '#' + {0}", editorId)));
    }

    public static void CursorToEnd(object ed)
    {
        // Selects the whole body, then collapses the selection to its end, so the caret lands
        // after the last content.
        Script.Literal("({0}.selection.select({0}.getBody(), true), {0}.selection.collapse(false))", ed);
    }

    public static void Remove(string selector)
    {
        Script.Literal("{0}.tinymce().remove()", jQuery.Select(selector));
    }
}
