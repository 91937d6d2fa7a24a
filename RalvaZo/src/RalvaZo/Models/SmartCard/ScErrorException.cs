/*
 * Exception that keeps a ScError code in the base HResult. Message shows the code as eight hex
 * digits followed by its description, so code 5 shows as [0x00000005] and the text; "unknown
 * ScError" is the substitute given to UseIfNullOrEmpty for the description.
 */
using RalvaZo.Models.Data;

namespace RalvaZo.Models.SmartCard
{
    public class ScErrorException : System.Exception
    {
        public ScError HResult { get { return (ScError)base.HResult; } }
        public override string Message
        {
            get
            {
                string text = Ex.Try(() => this.HResult.GetDescTexts()).UseIfNullOrEmpty("unknown ScError");
                return "[0x" + ((int)this.HResult).ToString("X8") + "] " + text;
            }
        }

        public ScErrorException(ScError ec) : base() { base.HResult = (int)ec; }
    }
}
