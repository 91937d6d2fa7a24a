/*
 * A value holder whose setter is handed only to the creator through the ref argument; it raises
 * Changed when a new value differs by default equality.
 */
namespace RalvaZo.Models.Data
{
    public class EventValue<T> : ADisposable
    {
        public T Value { get; private set; }
        public new System.Action Changed;
        private void SetValue(T value)
        {
            if (System.Collections.Generic.EqualityComparer<T>.Default.Equals(Value, value))
                return;
            Value = value;
            Changed.Try();
        }

        public EventValue(T initValue, ref System.Action<T> valueSetter)
        {
            Value = initValue;
            valueSetter = SetValue;
        }

        protected override void OnDisposing(bool isDisposingManagedResources)
        {
            Changed = null;
        }

        /// <summary>
        /// Passing a null EventValue throws NullReferenceException here.
        /// </summary>
        public static implicit operator T(EventValue<T> ev)
        {
            return ev.Value;
        }

        public override string ToString()
        {
            return Value?.ToString();
        }
    }

}
