/*
 * Keeps shared settings as named values on the current AppDomain, so code loaded into that domain
 * reads the same values by key. SetValue and GetValue wrap AppDomain.SetData and GetData and
 * swallow exceptions; GetValue returns the stored object's string form, or the given default when
 * nothing is stored. The other members are typed accessors over fixed keys. InitAppDomain must run
 * before ApplicationData resolves paths for the product and sub-product names it stores to take
 * effect; otherwise the resource defaults are used.
 */
using System;
using Autodesk.Revit.UI;
using Ac.Products;
using Ac.Gui.Controls;
using Ac.ProgressBar;

namespace BraveNo.Utilities.AppDomainUtils
{
	public class ConfigAppDomain
	{
		/// <summary>
		/// These key names are public static fields, not constants, so assigning one changes which
		/// slot every reader uses.
		/// </summary>
		public static string DesiredLanguageDomainKey="SmartDockDesiredLanguage";
		
		public static string SmartDockVendorPanelNameDomainKey="SmartDockVendorPanelName";
		public static string SmartDockVendorDomainKey="SmartDockVendorDomainValue";
		
		public static string GetComponentLibaryPathToMetricOrImperial()
		{
			return GetValue("PelreLiaRevitBidExtentionsC22.LibraryPathFull", "").ToString();
		}
		
		
		#region BIM360
		
		public static void SetComponentLibaryPath(string path)
		{
			try
			{
				SetValue("PelreLiaRevitBidExtentionsC22.LibraryPath", path);
			}
			catch{}
		}
		
		
		public static string GetComponentLibaryPath()
		{
			return GetValue("PelreLiaRevitBidExtentionsC22.LibraryPath", "").ToString();
		}
		
		#endregion
		
		
		
		public static void SetComponentLibaryPathDomain(string path)
		{
			try
			{
				SetValue("BraveNo.Domain.LibraryPath", path);
			}
			catch{}
		}
		
		
		public static string GetComponentLibaryPathDomain()
		{
			try
			{
				return GetValue("BraveNo.Domain.LibraryPath", "").ToString();
			}
			catch{}
			return "";
		}
		
		public static string GetComponentDataFolderPathDomain()
		{
			try
			{
				return GetValue("Ac.Domain.DataFolderPath", "").ToString();
			}
			catch{}
			return "";
		}
		
		/// <summary>
		/// Values live only for the lifetime of the AppDomain; nothing is persisted.
		/// </summary>
		public static void SetValue(string code, string value)
		{
			try
			{
				System.AppDomain.CurrentDomain.SetData(code, value);
			}
			catch{}
		}
		
		/// <summary>
		/// A stored value of any type is turned into a string; a key never set, or an exception,
		/// gives defaulValue.
		/// </summary>
		public static string GetValue(string code, string defaulValue)
		{
			try
			{
				object tmp=System.AppDomain.CurrentDomain.GetData(code);
				if (tmp!=null)
				{
					return tmp.ToString();
				}
				else
				{
					return defaulValue;
				}
			}
			catch{}
			return defaulValue;
		}
		
		/// <summary>
		/// Progress.HideCancelButton runs before the active function is reset to empty, so an
		/// exception from it skips that reset; the exception is swallowed.
		/// </summary>
		public static void InitAppDomain(string LocalizationLanguage, string ApplicationData_ProductC22, string ApplicationData_SubProductC22, string HelpURL)
		{
			try
			{
				SetValue("PelreLiaRevitBidExtentionsC22.LocalizationLanguage", LocalizationLanguage);
				SetValue("PelreLiaRevitBidExtentionsC22.HelpURL", HelpURL);
				SetValue("ApplicationData_ProductC22", ApplicationData_ProductC22);
				SetValue("ApplicationData_SubProductC22", ApplicationData_SubProductC22);
				Progress.HideCancelButton();
				SetValue("PelreLiaRevitBidExtentionsC22.ActiveFunction", "");
			}
			catch( Exception ex)
			{
			}
		}
		
		
		/// <summary>
		/// Runs the four-argument initialization first, then stores the display name.
		/// </summary>
		public static void InitAppDomain(string LocalizationLanguage, string ApplicationData_ProductC22, string ApplicationData_SubProductC22, string HelpURL, string ComponentDisplayName)
		{
			InitAppDomain( LocalizationLanguage,  ApplicationData_ProductC22,  ApplicationData_SubProductC22,  HelpURL);
			SetComponentDisplayName(ComponentDisplayName);
		}
		
		
		public static void SetComponentDisplayName(string ComponentDisplayName)
		{
			SetValue("PelreLiaRevitBidExtentionsC22.ComponentDisplayName", ComponentDisplayName);
		}
		
		
		public static void SetComponentName(string componentName)
		{
			SetValue("PelreLiaRevitBidExtentionsC22.ComponentName", componentName);
		}
		
		
		public static string GetComponentDisplayName()
		{
			return GetValue("PelreLiaRevitBidExtentionsC22.ComponentDisplayName", "").ToString();
		}
		
		
		public static void SetActiveFunction(string value)
		{
			SetValue("PelreLiaRevitBidExtentionsC22.ActiveFunction", value);
		}
		
		
		public static string GetActiveFunction()
		{
			return GetValue("PelreLiaRevitBidExtentionsC22.ActiveFunction", "").ToString();
		}
		
		public static string GetComponentName()
		{
			return GetValue("PelreLiaRevitBidExtentionsC22.ComponentName", "tools4revit").ToString();
		}
		
		
		public static void SetDisplayVersion(string displayVersion)
		{
			SetValue("PelreLiaRevitBidExtentionsC22.DisplayVersion", displayVersion);
		}
		
		
		public static string GetDisplayVersion()
		{
			return GetValue("PelreLiaRevitBidExtentionsC22.DisplayVersion", "").ToString();
		}
		
		public static void SetComponentProgramDataForlder(string programDataForlder)
		{
			SetValue("PelreLiaRevitBidExtentionsC22.ProgramDataForlder", programDataForlder);
		}
		
		
		public static string GetComponentProgramDataForlder()
		{
			return GetValue("PelreLiaRevitBidExtentionsC22.ProgramDataForlder", "").ToString();
		}
		
		
		/// <summary>
		/// Shows the help.
		/// </summary>
		public static void ShowHelp()
		{
			// Any exception while reading the URL or opening the link is swallowed.
			try
			{
				var url=GetHelpUrl();
				if (url != null)
				{
					HttpLinkLauncher.OpenLink(url);
				}
			}
			catch(Exception ex)
			{
			}
		}
		
		
		/// <summary>
		/// Gets the help URL.
		/// </summary>
		/// <returns></returns>
		public static string GetHelpUrl(string defaultValue="")
		{
			return GetValue("PelreLiaRevitBidExtentionsC22.HelpURL", defaultValue);
		}
		
		public static void SetComponentLibraryUnitType(string unitType)
		{
			try
			{
				SetValue("Ac.RevitTRME.Extentions.LibraryUnitType", unitType);
			}
			catch{}
		}
		
		public static string GetComponentLibraryUnitType()
		{
			try
			{
				return GetValue("Ac.RevitTRME.Extentions.LibraryUnitType", "");
			}
			catch{}
			return "";
		}
		
		/// <summary>
		/// Reads the component's AppGuid parameter and looks up its value plus HelpUrl as a key;
		/// AppGuid X reads key XHelpUrl. A missing parameter, a blank value, a blank URL or an
		/// exception all give an empty string.
		/// </summary>
		public static string GetHelpAdress(Component component)
		{
			try
			{
				var par=component.Parameters.Find(x=>x.Key=="AppGuid");
				if (par != null)
				{
					if (!string.IsNullOrWhiteSpace( par.Value))
					{
						var helpUrl=GetValue(par.Value + "HelpUrl", "");
						if (!string.IsNullOrWhiteSpace( helpUrl))
						{
							return helpUrl;
						}
					}
				}
				
			}
			catch{}
			return string.Empty;
		}
		
		
		
		/// <summary>
		/// A null, empty or whitespace code is stored as en.
		/// </summary>
		public static void SetDesiredLanguage(string twoLetterIsoLanguage)
		{
			if (string.IsNullOrWhiteSpace(twoLetterIsoLanguage))
			{
				twoLetterIsoLanguage="en";
			}
			SetValue(DesiredLanguageDomainKey, twoLetterIsoLanguage);
		}
		
		public static string GetDesiredLanguage(string defaultValue)
		{
			return GetValue(DesiredLanguageDomainKey, defaultValue);
		}
		
		
		
		public static string GetDockVendorDomainValue(string defaultValue)
		{
			return GetValue(SmartDockVendorDomainKey, defaultValue);
		}
		
		/// <summary>
		/// Falls back to a fixed panel title when no vendor panel name was stored.
		/// </summary>
		public static string GetPanelNameBySmartDock()
		{
			return GetValue(SmartDockVendorPanelNameDomainKey, "TOOLS 4 BIM");
		}
		
	}
}
