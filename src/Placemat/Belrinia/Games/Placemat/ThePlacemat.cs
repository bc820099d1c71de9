/*
 * Builds the placemat screen: a star-rated main list across the top and two editor-backed sides
 * below, with a button that finishes the placemat. The constructor chains setup steps: clipboard
 * retrieval, a wait for side B's layout, the list view and its saved list, and both editors. It
 * then shows the screen, starts autosave, routes star clicks to Distribute, distributes and
 * restores saved sides. MakeItSo stops autosave, saves, animates side B away and emails side A;
 * MakeAnother restores side B's editor and restarts the cycle.
 */
using jQueryApi;
using System;
using System.Collections.Generic;
using System.Html;
using BelriniaCommon;
using BelriniaRetro;
using ZendeNex;

namespace Placemat
{
    public class ThePlacemat : Gameon
    {
        private const string
        Css = @"
div.ThePlacemat {
    position: relative;
    background: transparent;
    padding-bottom: 200px;
    text-align: center;
}
div.ThePlacemat table {
    position: relaitve;
    width: 100%;
    border-spacing: 14px;
    border-collapse: separate;
}
div.ThePlacemat td {
    position: relative;
    border: 1px solid rgba(0,0,0,.15);
    border-radius: 12px;
    padding: 6px;
    margin: 2px;
    width: 50%;
    text-align: center;
}
td#Main { border: 1px solid transparent; }
div.ThePlacemat div.Side {
    position: relative;
}
div.ThePlacemat div.Side.Done {
    background: rgba(0,255,0,.5);
}
div.ThePlacemat textarea {
    position: relative;
    border: none;
    padding: 0;
    margin: 0;
    width: 100%;
    height: 500px;
    font-family: lucida, arial;
    font-size: 12pt;
}
div.ThePlacemat div.Side.Gobble textareax {
    font-size: 14pt;
}
div.ThePlacemat button.MakeItSo {
    position: relative;
    width: 200px;
    height: 40px;
}
div.ThePlacemat h1 {
    position: absolute;
}
";

        private const string
        Html = @"
<div class='ThePlacemat' style='visibility: hidden'>
    <table>
        <tr>
            <td id='Main' colspan='2'></td>
        <tr>
            <th>my plate</th>
            <th>universal manager</th>
        </tr>
        <tr>
            <td class='SideA'><div class='Side'><textarea id='SideATx' class='Side'></textarea></div></td>
            <td class='SideB'><div class='Side'><textarea id='SideBTx' class='Side'></textarea></div></td>
        </tr>
    </table>
    <button class='MakeItSo'>make it so</button>
";

        /// <summary>
        /// Shared editor settings for both sides, reused when MakeAnother recreates side B's
        /// editor.
        /// </summary>
        private readonly Dictionary EdOptions;

        public ThePlacemat(jQueryObject el)
        {
            Snsb.Ping(PlacematPingItems.ViewPlacemat);
            MyCss.AddStyleOnce(typeof(ThePlacemat).FullName, Css);
            Element = el;
            EdOptions = TinyMce.ListEdit;
            EdOptions["content_css"] = "/files/belrinia/css/placemat.tinymce.css";
            // Each editor moves its cursor to the end whenever it gains focus.
            EdOptions["setup"] = (Action<object>)delegate(object ed)
            {
                Script.Literal("{0}.on('focus', {1})"
                    , ed
                    , (Action)delegate
                    {
                        TinyMce.CursorToEnd(ed);
                    });
            };
            el.Html(Html);
            SideA = jQuery.Select("#" + SideAId);
            SideB = jQuery.Select("#" + SideBId);

            jQuery.Select("button.MakeItSo", el).Click(MakeItSo);
            new Await()
            .AddAw(BelriniaClipboard.RetrieveClipboardAw)
            .WaitDx(() => SideB.GetHeight() > 300)
            .AddDl(
                delegate(Await aw)
                {
                    BelriniaListView.InitAw(aw, "MainList", jQuery.Select("#Main"), delegate(BelriniaListView vw)
                    {
                        vw.Width = 459;
                        vw.Height = 250;
                        vw.Gear = false;
                        vw.Stars = true;
                    });
                })
            .AddAw(BelriniaListView.RetrieveListAw, "NewPlacematList", "MainList")
            .AddAw(TinyMce.InitAw, "#" + SideAId, EdOptions)
            .AddAw(TinyMce.InitAw, "#" + SideBId, EdOptions)
            .AddDx(delegate(Await aw)
            {
                jQuery.Select("div.ThePlacemat").CSS("visibility", "visible");
                Project.Config.AllLoaded = true;
                Start();
                // Star clicks redistribute both sides. Distribute runs before RestoreData, so
                // stored sides, where present, replace the distributed ones.
                BelriniaStar.OnClickStar = Distribute;
            })
            .AddFn(Distribute)
            .AddFn(RestoreData)
            .Commit();
        }

        public void MakeItSo(jQueryEvent e)
        {
            string txt;
            Snsb.Ping(PlacematPingItems.DoPlacemat);
            // Side A is captured now, with utc_modified in milliseconds, so this snapshot is what
            // gets emailed at the end.
            var data =
                new BelriniaListViewData 
                { 
                    listId = "SideA",
                    utc_modified = Date.Now.GetTime(),
                    list = BelriniaList.ListFromDom(TinyMce.MceElements("li", SideAId))
                };

            // The click is unbound first so the button cannot restart the sequence while it runs.
            jQuery.Select("button.MakeItSo", Element)
                .Unbind("click");
            // Stopping before the last save also disables the unload save, so side B's emptied
            // text is never stored.
            Stop();
            StoreData();
            // Wrapping in one element lets text-only content parse; GetText then keeps only the
            // plain text.
            txt = jQuery.FromHtml("<b>" + SideB.GetHtml() + "</b>")
                .GetText();
            // The editor is removed so the animation can edit the textarea's plain value.
            TinyMce.Remove("#" + SideBId);
            SideB.Value(txt);
            new Await()
            .AddDx(delegate(Await aw)
            {
                jQuery.Select("td.SideB div.Side", Element).AddClass("Gobble");
            })
            .AddAw(GobbleAw, SideB)
            .AddAw(ClosedBookAw, SideB)
            .AddDx(delegate(Await aw)
            {
                jQuery.Select("button.MakeItSo", Element)
                    .Html("do another")
                    .Unbind("click")
                    .Click(MakeAnother);
                // Done gives the side a green background through the CSS.
                SideB.CSS("visibility", "hidden");
                jQuery.Select("td.SideB div.Side", Element).AddClass("Done");
            })
            .Sleep(1200)
            .AddDx(delegate(Await aw)
            {
                // Runs 1200 ms after the heading appears.
                new BelriniaGear(data).EmailOnly();
            })
            .Commit();
        }
        public void MakeAnother(jQueryEvent e)
        {
            jQuery.Select("button.MakeItSo", Element)
                .Html("make it so")
                .Unbind("click");
            // Clearing font-size undoes the growth left by GobbleAw.
            SideB.CSS(new Dictionary("visibility", "visible", "font-size", ""));
            jQuery.Select("td.SideB h1", Element).Remove();
            jQuery.Select("td.SideB div.Side", Element).RemoveClass("Done Gobble");
            // Side B's editor was removed by MakeItSo and must be recreated before the sides are
            // refilled.
            new Await()
            .AddAw(TinyMce.InitAw, "#" + SideBId, EdOptions)
            .AddDx(delegate(Await aw)
            {
                Distribute();
                jQuery.Select("button.MakeItSo", Element)
                    .Html("make it so")
                    .Unbind("click")
                    .Click(MakeItSo);
                // Autosave resumes only after the new editor exists.
                Start();
            })
            .Commit();
        }

        /// <summary>
        /// Every 10 ms the font grows 1px and the first character is dropped; on the tick that
        /// finds the value empty, the timer is cleared and awp completes. A 40-character text takes
        /// 41 ticks, about 410 ms, and ends 41px larger.
        /// </summary>
        public void GobbleAw(Await awp, jQueryObject el)
        {
            var tmr = 0;
            Action act =
                delegate
                {
                    var txt = el.GetValue();
                    el.CSS(new Dictionary(
                        "font-size", 
                        (int.Parse(el.GetCSS("font-size").Split('.', 'p')[0]) + 1) + "px"));
                    if (string.IsNullOrEmpty(txt))
                    {
                        Window.ClearInterval(tmr);
                        awp.Done();
                        return;
                    }
                    el.Value(txt.Substr(1));
                };
            tmr = Window.SetInterval(act, 10);
        }
        /// <summary>
        /// Places the It's Done! heading inside side B's cell, centred on el with the jQuery UI
        /// position call, and completes at once without waiting.
        /// </summary>
        public void ClosedBookAw(Await awp, jQueryObject el)
        {
            var h1 = (UI.PositionObject)jQuery.FromHtml("<h1>It's Done!</h1>")
                .AppendTo(jQuery.Select("td.SideB div", Element));
            h1.Position(new UI.PositionOptions("my", "center", "at", "center", "of", el));
            awp.Done();
        }
    }
}
