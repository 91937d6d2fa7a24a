/*
 * Pairs a row index string with a form section. A null or empty row index is stored as "(null)",
 * so Index is never empty.
 */
using System.Collections.Generic;

namespace RalvaZo.Models.Form
{
    public class FormSectionRow
    {
        public readonly FormSection Section;
        public string Index;

        public FormSectionRow(string rowIndex, FormSection sect)
        {
            this.Section = sect;
            Index = string.IsNullOrEmpty(rowIndex) ? "(null)" : rowIndex;
        }

        /// <summary>
        /// Builds a new FormSection from the name, so rows built this way never share a section
        /// instance.
        /// </summary>
        public FormSectionRow(string rowIndex, string sectName) : this(rowIndex, new FormSection(sectName))
        {
        }

        public static List<FormSectionRow> NewList()
        {
            return new List<FormSectionRow>();
        }
    }
}
