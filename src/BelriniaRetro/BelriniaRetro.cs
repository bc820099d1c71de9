/*
 * Loads a list from the site, shows it in a sized box, and lets the user rate, copy or e-mail its
 * items. InitAw must run for a view id before RetrieveListAw, because RetrieveListAw reads that
 * view's settings from the shared static Views table. RetrieveListAw fetches the list's JSON and
 * deserializes it into BelriniaListViewData. It renders the items as an ordered list and, if the
 * view's Stars flag is set, gives each item a BelriniaStar. A star click writes the rating into
 * the item's data-stars attribute, which GetLevel reads back as a fraction.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using jQueryApi;
using ZendeNex;

namespace BelriniaRetro;

public static class BelriniaClipboard
{
    /// <summary>
    /// Null until RetrieveClipboardAw runs, or when nothing is stored under the key; otherwise it
    /// holds an object of whatever type was stored.
    /// </summary>
    public static object Clipboard;

    public static void RetrieveClipboardAw(Await aw)
    {
        Clipboard = Storage.GetLocal("BelriniaClipboard");
        // The read is synchronous, so the step ends at once.
        aw.Done();
    }
}

public sealed class BelriniaListItem
{
    /// <summary>
    /// Holds html: ConvertToHtml inserts it unescaped, and ListFromDom fills it from an element's
    /// inner html.
    /// </summary>
    public string text;
}

public sealed class BelriniaListViewData
{
    public string listId;
    public double utc_modified;
    /// <summary>
    /// The keys are not rendered; ConvertToHtml uses only the values, in the dictionary's
    /// enumeration order.
    /// </summary>
    public Dictionary<string, BelriniaListItem> list;
}

public static class BelriniaList
{
    public static string ConvertToHtml(Dictionary<string, BelriniaListItem> list)
    {
        // An empty list gives "<ol></ol>"; items "a" and "b" give "<ol><li>a</li><li>b</li></ol>".
        var html = "<ol>";
        foreach (var item in list.Values)
            html += "<li>" + item.text + "</li>";
        return html + "</ol>";
    }

    public static Dictionary<string, BelriniaListItem> ListFromDom(jQueryObject lis)
    {
        var list = new Dictionary<string, BelriniaListItem>();
        // Keys are the element indexes as strings, so the third li is stored under "2", with its
        // markup kept.
        lis.Each((i, li) => list[i.ToString()] = new BelriniaListItem { text = jQuery.FromElement(li).GetHtml() });
        return list;
    }
}

public sealed class BelriniaListView
{
    /// <summary>
    /// The two grid columns let each li share a row with the star span that BelriniaStar inserts
    /// after it.
    /// </summary>
    private const string Css = @"
div.BelriniaListView { margin: auto; overflow: auto; text-align: left; }
div.BelriniaListView ol { display: grid; grid-template-columns: 1fr auto; list-style-position: inside; }
span.BelriniaStar { cursor: pointer; color: goldenrod; }
";
    /// <summary>
    /// Keyed by element id; calling InitAw again with the same id replaces the earlier entry.
    /// </summary>
    private static readonly Dictionary<string, BelriniaListView> Views = new Dictionary<string, BelriniaListView>();
    public int Width;
    public int Height;
    public bool Gear;
    public bool Stars;

    public static void InitAw(Await aw, string id, jQueryObject container, Action<BelriniaListView> configure)
    {
        // The view is registered and configured before its Width and Height are used in the markup
        // below.
        var view = Views[id] = new BelriniaListView();
        configure(view);
        // The style block is added to the page only once, however many views are created.
        MyCss.AddStyleOnce(typeof(BelriniaListView).FullName, Css);
        // The id must also work as a "#" selector, because RetrieveListAw finds the box by "#" +
        // viewId.
        container.Append("<div class='BelriniaListView' id='" + id + "' style='width: " + view.Width + "px; height: " + view.Height + "px'></div>");
        aw.Done();
    }

    // Shows the site's list of that name in the view.
    public static void RetrieveListAw(Await aw, string listName, string viewId)
    {
        Script.Literal("jQuery.get({0}, {1}, 'text')", "/files/belrinia/lists/" + listName + ".json", (Action<object>)delegate(object json)
        {
            var view = jQuery
                .Select("#" + viewId)
                .Html(BelriniaList.ConvertToHtml(JsonSerializer.Deserialize<BelriniaListViewData>((string)json, Storage.Json).list));
            // Throws KeyNotFoundException if InitAw was never called for this id.
            if (Views[viewId].Stars)
                jQuery.Select("li", view).Each((i, li) => new BelriniaStar(jQuery.FromElement(li)));
            aw.Done();
        });
    }
}

// An item's 5 stars, beside the item and not in its html.
public sealed class BelriniaStar
{
    /// <summary>
    /// One handler shared by every star set; while it is null, clicks only update the stars.
    /// </summary>
    public static Action<BelriniaStar> OnClickStar;
    private readonly jQueryObject _item;
    private readonly jQueryObject _stars;

    public BelriniaStar(jQueryObject item)
    {
        _item = item;
        _stars = jQuery.FromHtml("<span class='BelriniaStar'><b>☆</b><b>☆</b><b>☆</b><b>☆</b><b>☆</b></span>").InsertAfter(item);
        // The index i is zero-based, so the third symbol calls Click(3).
        jQuery.Select("b", _stars).Each((i, star) => jQuery.FromElement(star).Click(e => Click(i + 1)));
    }

    public static double GetLevel(jQueryObject li)
    {
        // Gives a level from 0 to 1: data-stars "3" gives 3 / 5.0 = 0.6, and a missing attribute
        // counts as 0.
        return int.Parse(li.GetAttribute("data-stars") ?? "0") / 5.0;
    }

    private void Click(int stars)
    {
        // The rating is stored on the item itself, so GetLevel can read it back later from the li.
        _item.Attribute("data-stars", stars.ToString());
        // Fills the first stars symbols: a value of 3 shows ★★★☆☆.
        jQuery.Select("b", _stars).Each((i, star) => jQuery.FromElement(star).Html(i < stars ? "★" : "☆"));
        if (OnClickStar != null)
            OnClickStar(this);
    }
}

public sealed class BelriniaGear
{
    /// <summary>
    /// Keeps a reference to the caller's data, so the e-mail reflects the list as it stands when
    /// EmailOnly runs.
    /// </summary>
    private readonly BelriniaListViewData _data;

    public BelriniaGear(BelriniaListViewData data)
    {
        _data = data;
    }

    // Shows the gear with only its e-mail action: a mailto: link holding the list's items.
    public void EmailOnly()
    {
        var body = "";
        foreach (var item in _data.list.Values)
            body += jQuery.FromHtml("<b>" + item.text + "</b>").GetText() + "\n";
        // Both parts are percent-encoded, so characters such as & and the newlines (sent as %0A)
        // can't break the mailto query.
        Script.Literal("{0}.dialog()", jQuery.FromHtml("<div class='BelriniaGear' title='&#9881;'><a href='mailto:?subject="
            + System.Uri.EscapeDataString(_data.listId) + "&body=" + System.Uri.EscapeDataString(body) + "'>e-mail</a></div>"));
    }
}
