// Stand-in for NGUI (the interface kit): its list type, with a public size and a Pop that takes
// the last item off.
using System.Collections;
using System.Collections.Generic;

public class BetterList<T> : IEnumerable<T>
{
	readonly List<T> items = new List<T>();

	public int size { get { return items.Count; } }

	public void Add(T item) { items.Add(item); }

	// Takes the last item off and gives it back; an empty list gives the default.
	public T Pop()
	{
		if (items.Count == 0)
		{
			return default(T);
		}
		T last = items[items.Count - 1];
		items.RemoveAt(items.Count - 1);
		return last;
	}

	public IEnumerator<T> GetEnumerator() { return items.GetEnumerator(); }

	IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
}
