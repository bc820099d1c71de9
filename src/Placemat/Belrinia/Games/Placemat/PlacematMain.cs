/*
 * Boots the placemat page: the static constructor loads scripts and styles, then waits for site
 * readiness and the session lock before putting a loading image into #Game and building a
 * ThePlacemat there. IsPop and PopId read the popid query value.
 */
using jQueryApi;
using System;
using System.Html;
using BelriniaCommon;
using ZendeNex;
using Uri = ZendeNex.Uri;

namespace Placemat
{
    public abstract class PlacematPingItems : PingItems
    {
        /// <summary>
        /// Names of the events sent through Snsb.Ping when the page is viewed and when the user
        /// commits a placemat.
        /// </summary>
        public const string
        ViewPlacemat = "ViewPlacemat",
        DoPlacemat = "DoPlacemat";
    }
    public class PlacematMain
    {
        private const string
        Css = @"
#Game {
    position: relative;
    text-align: center;
}
#AddButton {
    font-size: 32pt;
    float: right;
    margin-top: -80px;
    margin-right: 150px;
}
.ghButton {
    color: grey;
    line-height: initial;
}
#Game {
    position: relative;
    margin-top: 0px;
    background: transparent;
}
";
        private static jQueryObject GameElement;
        public static ThePlacemat Placemat;

        public static bool IsPop
        {
            get { return Uri.QueryData["popid"] != null; }
        }
        public static string PopId
        {
            get { return Uri.QueryData["popid"]; }
        }

        static PlacematMain()
        {
            jQuery.GetScript("//ajax.googleapis.com/ajax/libs/jqueryui/1/jquery-ui.min.js");
            jQuery.Select("div.wcustomhtml").CSS(new Dictionary("overflow-y", "visible"));
            BelriniaSite.Load();
            MyCss.AddStyleOnce(typeof(PlacematMain).FullName, Css);
            TinyMce.Preload();
            // The callback runs after the ready and session-lock steps added before it.
            new Await()
            .AddAw(BelriniaCommon.NsbSite.ReadyAw)
            .AddAw(BrowserUser.WaitSessionLockAw)
            .AddDx(delegate(Await aw)
            {
                GameCommon.Init();
                MyCss.AddStyleOnce(typeof(PlacematMain).FullName, Css);
                GameElement = jQuery
                .Select("#Game")
                .Append("<img src='/files/belrinia/img2/fbloading.gif'>");
                Placemat = new ThePlacemat(GameElement);
            })
            .Commit();
        }

        public static void SafeReload()
        {
            // Rebuilds the address from protocol, host with port and path only, so the query
            // string and fragment are dropped, then passes it through Uri.Uniqueify before
            // navigating.
            Window.Location.Href = Uri.Uniqueify(Window.Location.Protocol + "//" + Window.Location.HostnameAndPort + Window.Location.Pathname);
        }
    }
}
