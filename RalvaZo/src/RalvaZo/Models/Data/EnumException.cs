/*
 * An exception carrying an enum value as its error code, stored as an int in the base HResult and
 * read back as T.
 */
using System;
using System.Linq;

namespace RalvaZo.Models.Data
{
    public class EnumException<T>
        : Exception
        where T : Enum
    {
        public EnumException(T enumError, string name) { base.HResult = Convert.ToInt32(enumError); Name = name; }

        public EnumException(T enumError) : this(enumError, null) { }


        string Name { get; }

        public new T HResult
        {
            get => (T)Enum.ToObject(typeof(T), base.HResult);
        }

        public override string Message
        {
            get
            {
                // Messages from MsgCodeAttribute entries take precedence; otherwise value 5 of
                // MyErr with no name gives "MyErr: [0x00000005]" followed by its description, or
                // "unknown".
                var attrs = HResult.GetCustomAttributes<T, MsgCodeAttribute>();
                if (attrs != null && attrs.Length > 0)
                {
                    return string.Join(Environment.NewLine, attrs.Select(x => x.Code.GetMessage()));
                }
                return $"{Name ?? typeof(T).Name}: [0x{base.HResult.ToString("X8")}] {Ex.Try(() => HResult.GetDescTexts(), null).UseIfNullOrEmpty("unknown")}";
            }
        }
    }
}
