/*
 * Derives event display names of the form On plus a short verb from ViewPropId names, and decides
 * which property names count as events. GetShortName first tries the fixed suffix table, then
 * falls back to the last capitalized word with an ing or ed ending cut off. GetPropId works in
 * reverse by recomputing display names for a view's event properties and requiring exactly one to
 * match.
 */
using RalvaZo.Models.Data;
using RalvaZo.Models.Design.Ctrl;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;

namespace RalvaZo.Models.Design.Util
{
    public sealed class EventNameUtil
    {
        /// <summary>
        /// These names would otherwise pass the event pattern in IsEventName because they end in
        /// ing or ed.
        /// </summary>
        private readonly ReadOnlyCollection<string> rEventNameExceptions = new List<string>() { "Padding", "BCIsEnabled", "BBIsEnabled", "BNIsEnabled", "BFIsEnabled" }.AsReadOnly();
        private readonly ReadOnlyDictionary<string, string> rEventNameEnds = new ReadOnlyDictionary<string, string>(new Dictionary<string, string>() { { "Creating", "Create" }, { "Destroying", null }, { "Changed", "Change" }, { "Completed", "Complete" }, { "Elapsed", "Elapse" } });

        public bool IsRootEventName(string name)
        {
            return rEventNameEnds.Keys.Take(2).Any(x => { return name.EndsWith(x); });
        }

        private int GetShortNamePosition(string name)
        {
            var pos1 = name.LastIndexOf(x => { return char.IsUpper(x); });
            // Walks back over uppercase letters just before the last one, so a run of capitals
            // stays together with the word that follows it.
            for (; 0 < pos1 && char.IsUpper(name[pos1 - 1]); pos1--) { }
            return pos1;
        }

        public string GetShortName(string name)
        {
            // Entries are cast to nullable so FirstOrDefault returns null when no suffix matches,
            // and the fallback applies. Example: TextChanged hits the Changed entry and returns
            // Change; ItemSelected matches no entry, so the fallback key Selected has ed removed
            // to give Select.
            var item = rEventNameEnds.Cast<KeyValuePair<string, string>?>().FirstOrDefault(x => { return name.EndsWith(x.Value.Key); }) ?? new KeyValuePair<string, string>(name.Substring(GetShortNamePosition(name)), null);

            if (string.IsNullOrEmpty(item.Value))
            {
                var rem = 0;
                if (item.Key.EndsWith("ing"))
                    rem = 3;
                if (item.Key.EndsWith("ed"))
                    rem = 2;

                return item.Key.Substring(0, item.Key.Length - rem);
            }

            return item.Value;
        }

        public string GetDisplayName(string name)
        {
            return "On" + GetShortName(name);
        }

        public string GetDisplayName(ViewPropId propId)
        {
            return GetDisplayName(propId.ToString());
        }

        public ViewPropId GetPropId(string displayName, ViewId viewId, ViewInfos viewInfos, ViewPropInfos viewPropInfos)
        {
            if (!displayName.StartsWith("On"))
                throw MsgCode.DebugFoundBug.TryGetException();

            // The query is deferred, so Count and First each recompute it; zero or several
            // matching properties both raise the DebugFoundBug exception.
            var pairs = viewInfos.GetPropIds(viewId, viewPropInfos).Where(x => { return IsEvent(x); }).Select(x => { return new { Id = x, DisplayName = GetDisplayName(x) }; }).Where(x => { return object.Equals(x.DisplayName, displayName); });
            var count = pairs.Count();
            if (1 != count)
                throw MsgCode.DebugFoundBug.TryGetException();

            return pairs.First().Id;
        }

        public bool IsEventName(string name)
        {
            if (rEventNameExceptions.Contains(name))
                return false;

            // Names whose first word is Is, Are, Has, Have, Does, Do, Can or Should are state flags, not
            // events, even with an "ing" or "ed" ending.
            return !string.IsNullOrEmpty(name) && new Regex(@"^(?!(Is|Are|Has|Have|Does|Do|Can|Should)[A-Z])[A-Z].*(ing|ed)$").Match(name).Success;
        }

        public bool IsEvent(ViewPropId propId)
        {
            return IsEventName(propId.ToString());
        }

        public bool IsEventDisplayName(string displayName)
        {
            return !string.IsNullOrEmpty(displayName) && new Regex(@"^On.+(?!(ed))$").Match(displayName).Success;
        }
    }
}
