/*
 * Holds a reference value read lazily through a getter, and passes every assignment to a setter
 * before caching it. While the cached value is null, each read calls the getter again, so null
 * results are never cached and assigning null makes the next read fetch anew.
 */
using System;

namespace Jalvavel.Agent.Distributor.AppSettingsHelpers
{
	internal class WriteThroughCachedValue<T> where T : class
	{
		private readonly Action<T> _set;
		private readonly Func<T> _get;

		public WriteThroughCachedValue(Action<T> update, Func<T> retrieve)
		{
			if (update == null) throw new ArgumentNullException("update");
			if (retrieve == null) throw new ArgumentNullException("retrieve");
			_set = update;
			_get = retrieve;
		}

		private T _cachedValue;

		public T Value
		{
			get
			{
				if (_cachedValue == null) _cachedValue = _get();
				return _cachedValue;
			}
			set
			{
				// If the setter throws, the cached value is left as it was.
				_set(value);
				_cachedValue = value;
			}
		}
	}
}
