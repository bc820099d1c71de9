/*
 * Autosaves the placemat every 1009 ms through StoreData, and once more on page unload while the
 * timer runs; the timer id is static, so all instances share it.
 */
using jQueryApi;
using System.Html;

namespace Placemat
{
    public class Gameon : GameData
    {
        private const int IntervalMs = 1009;
        private static int _tmr;
        public void Start()
        {
            // Clears any earlier interval so repeated starts never stack timers.
            Stop();
            _tmr = Window.SetInterval(
                Tick,
                IntervalMs);
            jQuery.FromObject(Window.Self).Unbind("beforeunload.Gameon").Bind("beforeunload.Gameon", delegate(jQueryEvent e)
            {
                if (_tmr != 0)
                    StoreData();
            });
        }
        public void Stop()
        {
            int tmr = _tmr;
            _tmr = 0;
            Window.ClearInterval(tmr);
        }
        private void Tick()
        {
            try
            {
                StoreData();
            }
            catch
            {
            }
        }
    }
}
