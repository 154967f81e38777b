/*
 * Stores items in an array that doubles when full; a removal shifts later items down and keeps the
 * capacity.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Array-backed list that grows by doubling and keeps its buffer when items are removed.
/// </summary>
public class BetterList<T> : IEnumerable<T>
{
	private T[] _buffer;
	private int _size;

	public BetterList(int capacity)
	{
		// A capacity of zero or less becomes 1, so the doubling in Add always grows the buffer.
		_buffer = new T[capacity > 0 ? capacity : 1];
	}

	public int Count
	{
		get { return _size; }
	}

	public T this[int index]
	{
		get { return _buffer[index]; }
		set { _buffer[index] = value; }
	}

	public void Add(T item)
	{
		if (_size == _buffer.Length)
		{
			System.Array.Resize(ref _buffer, _buffer.Length * 2);
		}

		_buffer[_size++] = item;
	}

	public bool Remove(T item)
	{
		EqualityComparer<T> comparer = EqualityComparer<T>.Default;

		// Removes only the first match, found with the type's default equality.
		for (int i = 0; i < _size; i++)
		{
			if (comparer.Equals(_buffer[i], item))
			{
				RemoveAt(i);
				return true;
			}
		}

		return false;
	}

	public void RemoveAt(int index)
	{
		--_size;
		System.Array.Copy(_buffer, index + 1, _buffer, index, _size - index);
		// Clears the vacated last slot so the buffer keeps no reference to the removed item.
		_buffer[_size] = default(T);
	}

	public IEnumerator<T> GetEnumerator()
	{
		for (int i = 0; i < _size; i++)
		{
			yield return _buffer[i];
		}
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
}
