/*
 * Wraps an ScReader as a bindable item whose display name marks readers that are absent. Name and
 * IsPresent are read live from the wrapped reader, and equality and hashing use Name only.
 */
using RalvaZo.Models.SmartCard;
using RalvaZo.Models.Items;

namespace GarneNo.Models.SmartCard
{
    public class WinSCardReaderState : NotifyItem
    {
        public readonly ScReader rReader;

        public string Name { get { return rReader.rName; } }

        public bool IsPresent { get { return rReader.IsPresent; } }

        /// <summary>
        /// For a reader "X" that is absent this gives "X (nicht vorhanden)". For a reader that is
        /// present it gives just "X".
        /// </summary>
        public string DisplayingName { get { return Name + (IsPresent ? string.Empty : " (nicht vorhanden)"); } }

        public WinSCardReaderState(ScReader reader)
        {
            rReader = reader;
        }

        public void NotifyIsPresentChanged()
        {
            // Only DisplayingName is raised, because it is the property built from IsPresent.
            // Bindings to IsPresent itself get no notice here.
            NotifyPropertyChanged("DisplayingName");
        }

        public override bool Equals(object obj)
        {
            WinSCardReaderState obj1 = obj as WinSCardReaderState;
            if (obj1 == null) return false;

            // Two wrappers with the same name count as equal even when they wrap different reader
            // objects. Two null names are equal, and GetHashCode agrees with this.
            return System.Collections.Generic.EqualityComparer<string>.Default.Equals(Name, obj1.Name);
        }

        public override int GetHashCode()
        {
            return System.Collections.Generic.EqualityComparer<string>.Default.GetHashCode(Name);
        }
    }
}
