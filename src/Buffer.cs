/*
 * Keeps the most recent values up to a fixed count: each Add appends, and once the count exceeds
 * capacity the oldest item is dropped, so enumeration runs oldest to newest.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UniLinq;

namespace Obtanix {
	/// <summary>
	/// 容量に制限のあるバッファー
	/// </summary>
	public class Buffer<T> : IEnumerable<T> {
		private uint capacity;

		public Buffer(uint capacity) {
			this.capacity = capacity;
		}

		private readonly List<T> list = new List<T>();

		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

		public void Add(T value) {
			list.Add(value);
			if (capacity < list.Count) {
				list.Remove(list.First());
			}
		}

		public IEnumerator<T> GetEnumerator() { return list.GetEnumerator(); }
	}
}
