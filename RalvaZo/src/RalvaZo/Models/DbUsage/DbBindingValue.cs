using System;
using RalvaZo.Models.Data;
using RalvaZo.Models.Interface;
using RalvaZo.Models.Items;
using RalvaZo.Models.Platform;

namespace RalvaZo.Models.DbUsage
{
    /// <summary>
    /// A value bound to a database path, read lazily and cached until NotifyValueChanged.
    /// </summary>
    public sealed class DbBindingValue : NotifyItem
    {
        public string Path { get; }
        public object FallbackValue { get; }
        public readonly ITypeConverter rTypeConverter;

        public DbBindingValue(string path, object fallbackValue, ITypeConverter tc)
        {
            this.Path = path;
            this.FallbackValue = fallbackValue;
            this.rTypeConverter = tc;
            // The cache starts empty, so the first read goes to the database.
        }

        public DbBindingValue(string path, string fallbackValue, ITypeConverter tc) : this(path, tc.ConvertFromString(fallbackValue), tc)
        {
        }

        private object value = null;

        public object Value
        {
            get
            {
                // A failed read or conversion yields the fallback value and is reported through
                // the message box.
                return this.value ?? (this.value = Ex.Try(() =>
                {
                    string s = AApp.Current.Du.G(this.Path, null);
                    return s == null ? this.FallbackValue : this.rTypeConverter.ConvertFromString(s);
                }, this.FallbackValue, AApp.Current.MsgBox));
            }
            set
            {
                // Null is never written, so a value cannot be cleared through this setter.
                if (value == null) return;
                Ex.Try(() =>
                {
                    // Reference comparison; equal values boxed separately still cause a write.
                    // Embedded quotes are doubled for the database string. The cache takes the
                    // value once it is written.
                    if (value != this.value)
                    {
                        AApp.Current.Du.S(this.Path, this.rTypeConverter.ConvertToString(value).Replace("\"", "\"\""));
                        this.value = value;
                    }
                }, AApp.Current.MsgBox);
            }
        }


        public void NotifyValueChanged()
        {
            // Clearing the cache makes the next read go to the database.
            this.value = null;
            this.NotifyPropertyChanged("Value");
        }
    }
}
