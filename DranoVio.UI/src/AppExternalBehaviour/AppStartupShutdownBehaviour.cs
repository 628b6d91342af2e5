/*
 * Finds, by reflection in an app assembly, the type that FindType returns for
 * "DockStartupShutDown" and its OnStartup and OnShutdown methods, so they can later be invoked
 * with the Revit UIControlledApplication. The constructor resolves both methods once, and
 * TryCallOnStartup and TryCallOnShutdown only invoke what was resolved. Every step swallows
 * exceptions, so a missing type or method, or a method that throws, leaves the host running with
 * nothing called.
 */
using System.Collections.Generic;
using System.Reflection;
using Ac21.Utilities;
using Autodesk.Revit.UI;

namespace DranoVio.UI.AppExternalBehaviour
{
    public class AppStartupShutdownBehaviour
    {
        private MethodInfo _onStartupMethod;
        private MethodInfo _onShutdownMethod;
        private List<string> panelAndTabNames = new List<string>();

        public AppStartupShutdownBehaviour(Assembly appAssembly)
        {
            try
            {
                if (appAssembly != null)
                {
                    var startupShutdownType = appAssembly.FindType("DockStartupShutDown");
                    if (startupShutdownType != null)
                    {
                        // GetMethod looks up by name alone, so overloads of OnStartup or
                        // OnShutdown would raise AmbiguousMatchException, which the catch below
                        // hides and which leaves the methods unresolved.
                        _onStartupMethod = startupShutdownType.GetMethod("OnStartup");
                        _onShutdownMethod = startupShutdownType.GetMethod("OnShutdown");
                    }
                }
            }
            catch
            {
                // silent
            }
        }

        public void TryCallOnStartup(UIControlledApplication application)
        {
            try
            {
                if (application != null && _onStartupMethod != null)
                {
                    // The target is null, so only a static OnStartup taking one parameter can run;
                    // any other shape makes Invoke throw and the catch silences it.
                    _onStartupMethod.Invoke(null, new object[] { application });
                }
            }
            catch
            {
                // silent
            }
        }

        public void TryCallOnShutdown(UIControlledApplication application)
        {
            try
            {
                if (application != null && _onShutdownMethod != null)
                {
                    // Same rule as startup: a static OnShutdown with a single
                    // UIControlledApplication parameter, with any failure ignored.
                    _onShutdownMethod.Invoke(null, new object[] { application });
                }
            }
            catch
            {
                // silent
            }
        }
    }
}
