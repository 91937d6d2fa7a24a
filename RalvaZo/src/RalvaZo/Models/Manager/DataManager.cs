/*
 * Keeps a separate stack of values for each string key and creates a key's stack the first time
 * that key is used. Push skips a value that is already on that key's stack. Peek and Pop return
 * the type's default when the stack is empty. PopAll moves the contents of every stack into one
 * list and keeps the emptied stacks under their keys.
 */
using System;
using System.Collections.Generic;
using Boolean = System.Boolean;

namespace RalvaZo.Models.Manager
{
    public class DataManager<T>
	{
		private readonly Dictionary<String, Stack<T>> rManager = new Dictionary<String, Stack<T>>();
		private Stack<T> GetStack(String id)
		{
			if (!this.rManager.ContainsKey(id))
			{
				var stack = new Stack<T>();
				this.rManager.Add(id, stack);
				return stack;
			}

			return this.rManager[id];
		}

		public void Push(String id, T data)
		{
			var st = this.GetStack(id);
			if (!st.Contains(data))
			{
				st.Push(data);
			}
		}

		public T Peek(String id)
		{
			var st = this.GetStack(id);
			if (st.Count > 0)
			{
				return st.Peek();
			}

			return default(T);
		}

		public T Pop(String id)
		{
			var st = this.GetStack(id);
			if (st.Count > 0)
			{
				return st.Pop();
			}

			return default(T);
		}

		public List<T> PopAll()
		{
			var ret = new List<T>();

			foreach (var s in this.rManager.Values)
			{
				ret.AddRange(s.ToArray());
				s.Clear();
			}

			return ret;
		}

		public void Clear()
		{
			foreach (var s in this.rManager.Values)
			{
				s.Clear();
			}
		}

	}
}
