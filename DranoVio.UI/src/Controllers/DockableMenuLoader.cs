using System;
using System.Collections.Generic;
using System.Linq;
using Ac.AppApi.Controllers.Interfaces;
using Ac.AppApi.Models.Menu;
using Ac21.T4RDock.Models;
using Ac21.T4RDock.Services.Logger;
using Autodesk.Revit.UI;
using Prism.Events;

namespace DranoVio.UI.Controllers
{
    /// <summary>
    /// Asks a loaded tool for the commands it shows in the dock: the tool's class that implements
    /// IDocableMenuCreator builds its DocableMenu, which is kept by app guid for the product page.
    /// </summary>
    public class DockableMenuLoader
    {
        private IEventAggregator _eventAggregator;
        private UIApplication _uiApplication;

        /// <summary>
        /// The menus loaded so far, by app guid.
        /// </summary>
        public static Dictionary<string, DocableMenu> LoadedMenus { get; } = new Dictionary<string, DocableMenu>();

        public DockableMenuLoader(IEventAggregator eventAggregator, UIApplication uiApplication)
        {
            _eventAggregator = eventAggregator;
            _uiApplication = uiApplication;
        }

        public void LoadMenus(AppModel app)
        {
            try
            {
                Type creatorType = app.Assembly?.GetTypes()
                    .FirstOrDefault(t => typeof(IDocableMenuCreator).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface);
                if (creatorType != null)
                {
                    var creator = (IDocableMenuCreator)Activator.CreateInstance(creatorType);
                    LoadedMenus[app.Guid] = creator.CreateDocableAplicationMenus(_uiApplication);
                }
            }
            catch (Exception ex)
            {
                LoggerInternal.WriteLine($"Loading the dock menu of {app.Name} failed.", ex);
            }
        }
    }
}
