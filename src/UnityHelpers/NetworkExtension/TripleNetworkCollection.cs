using System;
using System.Collections.Generic;

namespace UnityHelpers.NetworkExtension {
	/// <summary>
	/// Links keys, values and short numbers in both directions through four dictionaries. Add(key,
	/// value) fills all four. Add(value) fills only the number pair, so such a value has a number
	/// but no key, and key lookups for it throw.
	/// </summary>
	public class TripleNetworkCollection<TKey, TValue> {
		/// <summary>
		/// Holds the last number assigned. It starts at 0, so the first Add returns 1, and each Add
		/// increments it.
		/// </summary>
		private short counter;

		public short Add(TKey key, TValue value) {
			// Both duplicate checks throw before any dictionary is changed.
			if (mainDictionary.ContainsKey(key)) {
				throw new Exception("You try add already exist element! key: " + key + " value: " + value);
			}
			// ContainsValue scans every entry.
			if (numericDictionary.ContainsValue(value)) {
				throw new Exception("You try add already exist value! key: " + key + " value: " + value);
			}
			counter++;
			mainDictionary.Add(key, value);
			inverceMainDictionary.Add(value, key);
			numericDictionary.Add(counter, value);
			inverceNumericDictionary.Add(value, counter);
			return counter;
		}

		public short Add(TValue value) {
			if (numericDictionary.ContainsValue(value)) {
				throw new NotImplementedException("You try add already exist element! value: " + value);
			}
			// Once 32767 numbers have been handed out, this overload throws.
			if (counter >= short.MaxValue) {
				throw new IndexOutOfRangeException("We reach max count of elements!");
			}
			counter++;
			numericDictionary.Add(counter, value);
			inverceNumericDictionary.Add(value, counter);
			return counter;
		}

		public TValue GetValue(TKey key) {
			return mainDictionary[key];
		}

		public TValue GetValue(short number) {
			return numericDictionary[number];
		}

		public TKey GetKey(TValue value) {
			return inverceMainDictionary[value];
		}

		public TKey GetKey(short number) {
			// Goes from number to value to key. This throws KeyNotFoundException if the value was
			// added without a key.
			return GetKey(GetValue(number));
		}

		public short GetNumber(TKey key) {
			return GetNumber(GetValue(key));
		}

		public short GetNumber(TValue value) {
			return inverceNumericDictionary[value];
		}

		public TConvert SafelyGetValue<TConvert>(TKey key) where TConvert : class {
			TValue result;
			if (!mainDictionary.TryGetValue(key, out result)) {
				// A missing key, or a value that is not a TConvert, gives null.
				return default(TConvert);
			}
			if (result is TConvert) {
				return result as TConvert;
			}
			return default(TConvert);
		}

		public TConvert SafelyGetValue<TConvert>(short number) where TConvert : class {
			TValue result;
			if (!numericDictionary.TryGetValue(number, out result)) {
				return default(TConvert);
			}
			if (result is TConvert) {
				return result as TConvert;
			}
			return default(TConvert);
		}

		public bool Contains(TValue value) {
			// Only values added with a key are seen here. A value added through Add(value) alone
			// reports false even though it has a number.
			return mainDictionary.ContainsValue(value);
		}

		public bool Contains(TKey key) {
			return mainDictionary.ContainsKey(key);
		}

		public bool Contains(short number) {
			return numericDictionary.ContainsKey(number);
		}

		public void ForEach<TConvert>(Action<TConvert> action) where TConvert : class {
			// Visits only values added with a key, skipping those that are not TConvert.
			foreach (var item in mainDictionary.Values) {
				if (item is TConvert) {
					action(item as TConvert);
				}
			}
		}

		private readonly Dictionary<TKey, TValue> mainDictionary = new Dictionary<TKey, TValue>();

		private readonly Dictionary<TValue, TKey> inverceMainDictionary = new Dictionary<TValue, TKey>();

		private readonly Dictionary<short, TValue> numericDictionary = new Dictionary<short, TValue>();

		private readonly Dictionary<TValue, short> inverceNumericDictionary = new Dictionary<TValue, short>();
	}
}
