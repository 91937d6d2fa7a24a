/*
 * Names a form section such as "B3" and works out its numeric index once, on first use: letter
 * position times ten plus an optional single digit.
 */
namespace RalvaZo.Models.Form
{
    public class FormSection
    {
        public readonly string Name;

        private int? index;
        /// <summary>
        /// The index is cached after the first read. For example, "B3" gives (66-65)*10+3 = 13, and
        /// "a" gives 0.
        /// </summary>
        public int Index => index ?? (int)(index = ParseIndex());

        public bool IsEmpty => string.IsNullOrEmpty(Name);

        /// <summary>
        /// True for "A" and "A0", since both give index 0.
        /// </summary>
        public bool IsSectionA => Index == 0;

        public FormSection(string name)
        {
            Name = name;
        }

        /// <summary>
        /// A1 to Z9, empty => -650
        /// </summary>
        private int ParseIndex()
        {
            if (string.IsNullOrEmpty(Name)) return -650;
            var index = (char.ToUpper(Name[0]) - 65) * 10;
            if (Name.Length == 2 && char.IsDigit(Name[1])) return index + (int)char.GetNumericValue(Name[1]);
            return index;
        }
    }
}
