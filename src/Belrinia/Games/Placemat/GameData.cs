/*
 * Keeps the two side lists of a placemat page and moves them between the page and browser storage.
 * RestoreData loads a PlacematData, keyed by FbApi.Id in local storage when FbApi.IsConnected and
 * otherwise under a fixed key in session storage, then writes each stored side into its element.
 * StoreData reads the editors' list items back into that object and saves it the same way.
 * Distribute rebuilds both sides from the main list by each item's star level. Subclasses must set
 * SideA, SideB and Element, and RestoreData must run before StoreData, since only it assigns Data.
 */
using jQueryApi;
using System.Collections.Generic;
using System.Html;
using System.Runtime.CompilerServices;
using BelriniaCommon;
using BelriniaRetro;
using ZendeNex;

namespace Placemat {
    public class GameData {
        private const string PlacematKey = "BelriniaPlacemat";
        protected const string SideAId = "SideATx";
        protected const string SideBId = "SideBTx";
        protected PlacematData Data;
        protected jQueryObject Element;
        protected jQueryObject SideA;
        protected jQueryObject SideB;

        [AlternateSignature]
        public void Distribute()
        {
            Distribute(null);
        }

        public void RestoreData()
        {
            string ln;
            
            // A missing entry yields a fresh PlacematData whose sides are empty dictionaries.
            if (FbApi.IsConnected)
                Data = (PlacematData)Storage.GetLocal(FbApi.Id) ?? new PlacematData();
            else
                Data = (PlacematData)Storage.GetSession(PlacematKey) ?? new PlacematData();
            // A side is only rewritten when the stored object has it, and the same HTML goes to
            // both the element's value and its inner HTML.
            if (Data.sideA != null) {
                ln = BelriniaList.ConvertToHtml(Data.sideA);
                SideA.Value(ln).Html(ln);
            }
            if (Data.sideB != null)
            {
                ln = BelriniaList.ConvertToHtml(Data.sideB);
                SideB.Value(ln).Html(ln);
            }
        }
        public void StoreData()
        {
            Data.sideA = BelriniaList.ListFromDom(TinyMce.MceElements("li", SideAId));
            Data.sideB = BelriniaList.ListFromDom(TinyMce.MceElements("li", SideBId));
            if (FbApi.IsConnected)
                Storage.SetLocal(FbApi.Id, Data);
            else
                Storage.SetSession(PlacematKey, Data);
        }

        public void Distribute(BelriniaStar star)
        {
            jQueryObject lis;
            var sideA = "<ol>";
            var sideB = "<ol>";

            lis = TinyMce.MceElements("li", "MainList");
            lis.Each((i, listEl) =>
            {
                jQueryObject li;
                string html;
                double lvl;

                li = jQuery.FromElement(listEl);
                html = "<li>" + li.GetHtml() + "</li>";
                // Levels are scaled to percent: 0.6 gives 60 and goes to side A, 0.3 gives 30 and
                // goes to side B, and 0 is dropped from both.
                lvl = BelriniaStar.GetLevel(li) * 100;
                if (lvl > 59)
                    sideA += html;
                else if (lvl > 0)
                    sideB += html;
            });
            sideA += "</ol>";
            sideB += "</ol>";
            SideA.Html(sideA);
            SideB.Html(sideB);
        }
    }

    public sealed class PlacematData
    {
        public Dictionary<string, BelriniaListItem> sideA = new Dictionary<string, BelriniaListItem>();
        public Dictionary<string, BelriniaListItem> sideB = new Dictionary<string, BelriniaListItem>();

        public string city;
        public string country_code;
        public string id;
        public string ip;
        public Dictionary<string, double> levels;
        public string region_name;
        public string text;
        public string uid;
        public int utc_added;
        public int utc_modified;
        public string zipcode;
    }
}
