/*
 * Set of elements in which each element is also filed under a group. hashSet holds every element
 * and drives Count, Contains and enumeration. groupedHashSet holds one set per group. Add enters
 * an element into a group only when it is new to the whole set.
 */
using System.Collections.Generic;
using System.Linq;
using UnityHelpers.Collections;

namespace UnityHelpers {
	public class GroupedHashSet<TType, TGroup> : IEnumerable<TType> {
		public int Count {
			get { return hashSet.Count; }
		}

		private readonly QueuedHashSet<TType> hashSet = new QueuedHashSet<TType>();
		private readonly Dictionary<TGroup, QueuedHashSet<TType>> groupedHashSet = new Dictionary<TGroup, QueuedHashSet<TType>>();

		public bool Add(TType element, TGroup group) {
			// An element that is already present in any group returns false, and the given group
			// is left unchanged.
			if (hashSet.Add(element)) {
				if (!groupedHashSet.ContainsKey(group)) {
					groupedHashSet.Add(group, new QueuedHashSet<TType>());
				}
				return groupedHashSet[group].Add(element);
			}
			return false;
		}

		public bool Remove(TType element, TGroup group) {
			var result = hashSet.Remove(element);
			if (groupedHashSet.ContainsKey(group)) {
				// The group's Remove is evaluated first, so it always runs. The result is true if
				// either set held the element.
				result = groupedHashSet[group].Remove(element) || result;
			}
			return result;
		}

		public void Clear() {
			hashSet.Clear();
			groupedHashSet.Clear();
		}

		public bool Contains(TType element) {
			return hashSet.Contains(element);
		}

		public bool Contains(TGroup group) {
			// Groups stay in the dictionary after their last element is removed, so an empty group
			// counts as absent.
			return groupedHashSet.ContainsKey(group) && groupedHashSet[group].Count > 0;
		}

		public IEnumerator<TType> GetEnumerator() {
			return hashSet.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}

		/// <summary>
		/// Внимание! Возвращается ссылка на внутреннее хранилище. НЕ МОДИФИЦИРУЙ! Сделайте ToList для безопасного обороота.
		/// </summary>
		/// <returns>Внутренняя ссылка на хранилище.</returns>
		public IEnumerable<TType> GetEnumerable(TGroup group) {
			// Returns null, not an empty sequence, for a missing or empty group.
			if (Contains(group)) {
				return groupedHashSet[group];
			}
			return null;
		}

		private IEnumerator<TType> GetEnumeratorEmpty() {
			yield break;
		}

		public TType First(TGroup group) {
			if (Contains(group)) {
				// Returns the first element that the group's set enumerates.
				return groupedHashSet[group].First();
			}
			return default(TType);
		}
	}
}
