using System;
using System.Collections.Generic;

public static class Zw2025_fensadex
{
  /// <summary>
  /// Only exceptions from MoveNext are wrapped; exceptions thrown by the consumer after a yield
  /// pass through unchanged.
  /// </summary>
  public static IEnumerable<T> fcp<T>(
      this IEnumerable<T> source, Func<Exception, Exception> wrapException)
  {
    using (IEnumerator<T> enumerator = source.GetEnumerator())
    {
      bool hasNext = true;
      while (hasNext)
      {
        try
        {
          hasNext = enumerator.MoveNext();
        }
        catch (Exception exception)
        {
          // Rethrowing the wrapped exception ends the loop, and the using block still disposes the
          // enumerator.
          throw wrapException(exception);
        }

        // Skipping the yield when MoveNext returns false stops Current being read past the end.
        if (hasNext)
        {
          yield return enumerator.Current;
        }
      }
    }
  }
}
