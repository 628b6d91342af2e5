using System;
using BraveNo.Repository.Data.Factory.Interfaces;

namespace BelvaTro.Revit.SmartBrowserDock.Common.Construction
{
    /// <summary>
    /// A factory made from a function.
    /// </summary>
    public class QuickFactory<T, TArg> : IFactory<T, TArg>
    {
        private readonly Func<TArg, T> _construct;

        public QuickFactory(Func<TArg, T> construct)
        {
            _construct = construct;
        }

        public T Construct(TArg arg)
        {
            return _construct(arg);
        }
    }
}
