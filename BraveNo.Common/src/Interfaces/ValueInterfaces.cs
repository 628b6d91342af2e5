using System.Collections.Generic;
using Autodesk.Revit.UI;

namespace BraveNo.Common.ValueConverter.Interfaces
{
    public interface IValueConverter<TIn, TOut>
    {
        TOut Convert(TIn value);
    }
}

namespace BraveNo.Common.ValueConverter.Implementations
{
    using BraveNo.Common.ValueConverter.Interfaces;

    /// <summary>
    /// Gives the value back unchanged.
    /// </summary>
    public class EmptyValueConverter : IValueConverter<object, object>
    {
        public object Convert(object value)
        {
            return value;
        }
    }
}

namespace BraveNo.Common.ValueChecking.Interfaces
{
    /// <summary>
    /// Marks the check that a filter criteria value goes through.
    /// </summary>
    public interface IValueCheckForObject
    {
    }
}

namespace BraveNo.Common.ValueChecking.Implementations
{
    using BraveNo.Common.ValueChecking.Interfaces;

    public class EmptyValueChecker : IValueCheckForObject
    {
    }

    public class InvalidIntValueChecker : IValueCheckForObject
    {
    }

    public class DoubleStringValueChecker : IValueCheckForObject
    {
    }
}

namespace BraveNo.Common.ValueCopier
{
    /// <summary>
    /// Copies values from the source to the target; true when copied.
    /// </summary>
    public interface IValueCopier<TSource, TTarget>
    {
        bool Copy(TSource source, TTarget target);
    }
}

namespace BraveNo.Common.Ordering.Interfaces
{
    public interface IOrderBy<T>
    {
        string Name { get; set; }
        string Guid { get; set; }
        T Order(T items);
    }
}

namespace BraveNo.Common.Excecutors.Interfaces
{
    /// <summary>
    /// Runs tasks where the host API may be called.
    /// </summary>
    public interface IExecutor<T>
    {
        UIApplication UiApp { get; set; }
        void Execute(T task);
    }
}
