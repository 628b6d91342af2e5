/*
 * Wraps a factory delegate in a Lazy that runs it on the first read of Value.
 */
using System;

#pragma warning disable 1591

public static class LazyFactory {

    /// <summary>
    /// The single-argument Lazy constructor uses ExecutionAndPublication mode: even under
    /// concurrent first access the factory runs at most once, and an exception it throws is cached
    /// and thrown again on every later read of Value.
    /// </summary>
    public static System.Lazy<T> Create<T>(System.Func<T> factory)
    {
        return new System.Lazy<T>(factory);
    }
}
