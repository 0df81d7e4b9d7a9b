// Stand-in for NGUI's BetterList<T>: a growable buffer whose live items are buffer[0..size),
// written from the game's calls (Add, Remove, RemoveAt, Contains, Release, size, indexer).
using System.Collections.Generic;

public class BetterList<T> {
	public T[] buffer;
	public int size = 0;

	public T this[int i] {
		get { return buffer[i]; }
		set { buffer[i] = value; }
	}

	public IEnumerator<T> GetEnumerator() {
		for (int i = 0; i < size; ++i) yield return buffer[i];
	}

	void Grow() {
		T[] more = new T[buffer == null ? 32 : buffer.Length * 2];
		if (buffer != null && size > 0) System.Array.Copy(buffer, more, size);
		buffer = more;
	}

	public void Add(T item) {
		if (buffer == null || size == buffer.Length) Grow();
		buffer[size++] = item;
	}


	public int IndexOf(T item) {
		if (buffer == null) return -1;
		var cmp = EqualityComparer<T>.Default;
		for (int i = 0; i < size; ++i) if (cmp.Equals(buffer[i], item)) return i;
		return -1;
	}

	public bool Contains(T item) { return IndexOf(item) >= 0; }

	public bool Remove(T item) {
		int i = IndexOf(item);
		if (i < 0) return false;
		RemoveAt(i);
		return true;
	}

	public void RemoveAt(int index) {
		if (buffer == null || index < 0 || index >= size) return;
		--size;
		System.Array.Copy(buffer, index + 1, buffer, index, size - index);
		buffer[size] = default(T);
	}

	/// <summary>
	/// Gives a fresh copy of the live items, whereas NGUI's BetterList trims its buffer to size and
	/// returns that buffer itself.
	/// </summary>
	public T[] ToArray() {
		T[] a = new T[size];
		if (size > 0) System.Array.Copy(buffer, a, size);
		return a;
	}

	public void Clear() { size = 0; }

	public void Release() { size = 0; buffer = null; }
}
