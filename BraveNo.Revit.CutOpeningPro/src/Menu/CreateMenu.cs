    /*
     * Builds the add-in's Revit ribbon panel. Create reads the target tab name and the panel id
     * and name from the current component and package. CreateRibbon then fills the panel in a
     * fixed order: the read command, an insert/modify pulldown, PRO-only stacked commands, an
     * optional update button, and a slide-out with configuration, help and about entries. The
     * static InitializedFromRevitStartUp flag must be set before Create for the version check to
     * run, and its result decides the update button and the badge on the read button.
     */
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Reflection;
    using Ac.Mui;
    using BraveNo.Revit.Extentions.AppVerCheckUtils;
    using EldeMex.Menu;
    using BraveNo.Utilities;
    using BraveNo.Revit.CutOpeningPro.Commands;
    using Autodesk.Revit.UI;
    using Panel = EldeMex.Menu.Panel;

    namespace BraveNo.Revit.CutOpeningPro.Menu
    {
        internal class CreateMenu
        {
            /// <summary>
            /// StartUp.OnStartup sets this to true before Create. While it is false, CreateRibbon
            /// skips the version check, leaves CommandUpdate.UpdateUrl untouched and never adds the
            /// update button.
            /// </summary>
            public static bool InitializedFromRevitStartUp = false;
            public static string Guid_PanelConfiguration = "90661B84-8463-40B5-842F-5DB0AD5B9105";
            /// <summary>
            /// Used as the internal name of the insert/modify pulldown; Revit needs item names to
            /// be unique within a panel.
            /// </summary>
            public static string Guid_buttonInsertModify = "03BD810B-C70A-48EF-BDA9-AC0CEF7FDF3D";

            /// <summary>
            /// Any exception while reading parameters or building the ribbon is caught here, so the
            /// caller goes on; items added before the exception stay on the panel.
            /// </summary>
            public static void Create(UIControlledApplication application)
            {
                try
                {
                    // A non-blank RibbonTabName on the component wins; a null, empty or
                    // whitespace-only value falls back to the package's RibbonTabName.
                    var ribbonTabName = !string.IsNullOrWhiteSpace(CurrentComponent.Component.Parameters.GetValue("RibbonTabName")) ?
                        CurrentComponent.Component.Parameters.GetValue("RibbonTabName") :
                        CurrentPackage.Package.Parameters.GetValue("RibbonTabName");

                    CreateRibbon(application, ribbonTabName, CurrentComponent.Component.Definition.Id, CurrentComponent.Component.DisplayName);
                }
                catch (Exception)
                {
                   
                }
            }

            /// <summary>
            /// The panel is handed to MenuCreator.Create before any item is added through
            /// panel.CreatedPanel, so that call must stay ahead of every AddItem below.
            /// </summary>
            public static void CreateRibbon(UIControlledApplication application, string ribbonTabName, string panelId, string panelName)
            {
                var assembly = Assembly.GetExecutingAssembly().Location;
                var updateRequired = false;

                if (InitializedFromRevitStartUp)
                {
                    var url = "";
                    var jsonFileUrl = "";
                    // If reading AppShortName throws, jsonFileUrl stays empty and the version
                    // check still runs.
                    try
                    {
                        jsonFileUrl = CurrentComponent.Component.Parameters.GetValue("AppShortName");
                    }
                    catch
                    {
                        // ignored
                    }
                    // url is passed by ref, and the value it receives is stored in
                    // CommandUpdate.UpdateUrl. The package id and version parts describe the
                    // current build.
                    updateRequired = VersionCheck.IsUpdateRequiredForCurrentBuild(jsonFileUrl, ref url,
                        CurrentPackage.Package.Definition.Id,
                        CurrentPackage.Package.VersionMinor,
                        CurrentPackage.Package.Definition.VersionMajor,
                        CurrentPackage.Package.VersionBuild);
                    Commands.CommandUpdate.UpdateUrl = url;
                }
                var panel = new Panel(panelId, panelName);

                // Only the non-LT call passes the tab name; the LT build uses the overload without
                // it.
                if (GlobalParametersOpenings.AppCutLT)
                {
                   MenuCreator.Create(application, panel);
                }
                else
                {
                    MenuCreator.Create(application, panel, ribbonTabName);
                }

                var mainButton = new PushButtonData(typeof(CommandReadElements).FullName,
                                 Localization.GetString("commandReadElements"),
                                 assembly,
                                 typeof(CommandReadElements).FullName)
                {
                    LongDescription = Localization.GetString("commandReadElements"),
                };
                // The read button, the pulldown, the update button and every stacked command all
                // get the same CHM contextual help from EHelpWeb.GetHelpURL.
                mainButton.SetContextualHelp(new ContextualHelp(ContextualHelpType.ChmFile,EHelpWeb.GetHelpURL()));
                // When updateRequired is true, the large image also carries the update badge.
                SetBitmapForReadPushData(mainButton, updateRequired);
                
                panel.CreatedPanel.AddItem(mainButton);

                panel.CreatedPanel.AddSeparator();
                var pushInsertModifyOpenings = new PulldownButtonData(Guid_buttonInsertModify, Localization.GetString("pullDownButtonInsertModify"))
                {
                    Image = ImageUtils.BitmapToImageSource(Properties.Resources.CO_Cut_out16),
                    LargeImage = ImageUtils.BitmapToImageSource(Properties.Resources.CO_Cut_out)
                };
                pushInsertModifyOpenings.SetContextualHelp(new ContextualHelp(ContextualHelpType.ChmFile,EHelpWeb.GetHelpURL()));

                // AddItem returns a RibbonItem, and the as-cast yields null if it is not a
                // PulldownButton; every AddPushButton call below uses this result.
                var pullDownButtonInsertModify = panel.CreatedPanel.AddItem(pushInsertModifyOpenings) as PulldownButton;

                // Both image slots use the 16-pixel resource, while the pulldown itself uses
                // CO_Cut_out for its large image.
                var pbd = new PushButtonData(typeof(CommandInsertModifyOpenings).FullName,
                    Localization.GetString("CommandInsertModifyOpenings"), assembly,
                    typeof(CommandInsertModifyOpenings).FullName)
                {
                    Image = ImageUtils.BitmapToImageSource(Properties.Resources.CO_Cut_out16),
                    LargeImage = ImageUtils.BitmapToImageSource(Properties.Resources.CO_Cut_out16)
                };
                
                pullDownButtonInsertModify.AddPushButton(pbd);

                // PRO adds the fire-damper and structural-opening commands to the pulldown plus a
                // stack of three commands. The standard build instead puts delete and help inside
                // the pulldown.
                if (GlobalParametersOpenings.PRO)
                {
                    var pbd3 = new PushButtonData(typeof(CommandInsertUpdateFireDampers).FullName,
                    Localization.GetString("commandInsertUpdateDuctAccesories"), assembly,
                    typeof(CommandInsertUpdateFireDampers).FullName)
                    {
                        Image = ImageUtils.BitmapToImageSource(Properties.Resources.CO_Cut_out16),
                        LargeImage = ImageUtils.BitmapToImageSource(Properties.Resources.CO_Cut_out16)
                    };
                    pullDownButtonInsertModify.AddPushButton(pbd3);

                    var pbdStructureOpenings = new PushButtonData(typeof(commandInsertUpdateStructuralOpenings).FullName,
                    Localization.GetString("commandInsertUpdateStructuralOpenings"), assembly,
                    typeof(commandInsertUpdateStructuralOpenings).FullName)
                    {
                        Image = ImageUtils.BitmapToImageSource(Properties.Resources.CO_Cut_out16),
                        LargeImage = ImageUtils.BitmapToImageSource(Properties.Resources.CO_Cut_out16)
                    };
                    pullDownButtonInsertModify.AddPushButton(pbdStructureOpenings);


                    panel.CreatedPanel.AddSeparator();

                    // These Command objects are turned into PushButtonData by
                    // GetDataFromCreatedMenuItem so they can be stacked; Revit's AddStackedItems
                    // takes two or three items, here three.
                    var menuJoinOpenings = new Command(typeof(CommandJoinUnjoinOpenings).FullName,
                    Localization.GetString("commandJoinUnjoinOpenings"), assembly,
                    typeof(CommandJoinUnjoinOpenings).FullName,
                    Properties.Resources.CO_Cut_out16);


                    var menuReviewCutOpenings = new Command(typeof(commandMepOpeningsRevision).FullName,
                    Localization.GetString("commandMepOpeningsRevision"), assembly,
                    typeof(commandMepOpeningsRevision).FullName,
                    Properties.Resources.CO_Cut_out16);


                    var menuItemDeleteAllOpenings = new Command(typeof(CommandDeleteAllOpenings).FullName,
                    Localization.GetString("CommandDeleteAllOpenings"), assembly,
                    typeof(CommandDeleteAllOpenings).FullName,
                    Properties.Resources.CO_Cut_out16);

                    panel.CreatedPanel.AddStackedItems(
                        GetDataFromCreatedMenuItem(menuJoinOpenings),
                        GetDataFromCreatedMenuItem(menuReviewCutOpenings),
                        GetDataFromCreatedMenuItem(menuItemDeleteAllOpenings)
                        );
                }
                else
                {
                    // Without PRO, delete-all goes into the pulldown after insert/modify, followed
                    // by a separator and a help entry.
                    var pushButtonDeleteAllOpenings = new PushButtonData(typeof(CommandDeleteAllOpenings).FullName, Localization.GetString("CommandDeleteAllOpenings"), assembly, typeof(CommandDeleteAllOpenings).FullName)
                    {
                        Image = ImageUtils.BitmapToImageSource(Properties.Resources.CO_Cut_out16),
                        LargeImage = ImageUtils.BitmapToImageSource(Properties.Resources.CO_Cut_out16)
                    };
                    pullDownButtonInsertModify.AddPushButton(pushButtonDeleteAllOpenings);

                    pullDownButtonInsertModify.AddSeparator();
                    var pushButtonAbout = new PushButtonData(typeof(EHelpWeb).FullName, Localization.GetString("commandHelp"), assembly, typeof(EHelpWeb).FullName)
                    {
                        Image = ImageUtils.BitmapToImageSource(global::BraveNo.Revit.CutOpeningPro.Properties.Resources.icon_16x16_Help),
                        LargeImage = ImageUtils.BitmapToImageSource(global::BraveNo.Revit.CutOpeningPro.Properties.Resources.icon_16x16_Help)
                    };

                    pullDownButtonInsertModify.AddPushButton(pushButtonAbout);
                }
                // Shown only when the startup version check reported that an update is required.
                // VersionCheck builds the caption from the package's component count and display
                // name.
                if (updateRequired)
                {
                    panel.CreatedPanel.AddSeparator();
                   
                    var pushButtonUpdate = new PushButtonData(typeof(CommandUpdate).FullName,
                        VersionCheck.GetUpdateFunctionName(CurrentPackage.Package.Components.Count, CurrentPackage.Package.DisplayName),
                        assembly, typeof(CommandUpdate).FullName);
                    pushButtonUpdate.SetContextualHelp(new ContextualHelp(ContextualHelpType.ChmFile,EHelpWeb.GetHelpURL()));
                    SetBitmapForInserUpdatePushData(pushButtonUpdate, true);
                    panel.CreatedPanel.AddItem(pushButtonUpdate);
                }

                // Add Help and About buttons to RibbonPanel
                panel.CreatedPanel.AddSlideOut();
                // AddSlideOut was called just above, so every item added from here on goes into
                // the panel's slide-out. Names listed here are hidden once the panel is built.
                var hideButtonGuids = new List<string>();

                // This About entry is named by a fixed GUID string instead of a type name, so it
                // differs from menuItemAbout2 and can be matched through hideButtonGuids. It is
                // stacked and then hidden at the end.
                var menuItemAbout = new Command("F0D94111-C687-4494-9225-53B892051518",
                    Localization.GetString("commandAbout"), assembly,
                    typeof(Commands.About).FullName);
                hideButtonGuids.Add("F0D94111-C687-4494-9225-53B892051518");


                var menuItemAbout2 = new Command(typeof(Commands.About).FullName,
                    Localization.GetString("commandAbout"), assembly,
                    typeof(Commands.About).FullName,
                    Properties.Resources.icon_16x16_about1);


                // Without PRO the slide-out stacks only the two About entries. With PRO it stacks
                // three configuration commands, then a separator, then help and both About
                // entries.
                if (GlobalParametersOpenings.PRO == false)
                {
                    panel.CreatedPanel.AddStackedItems(GetDataFromCreatedMenuItem(menuItemAbout), GetDataFromCreatedMenuItem(menuItemAbout2));
                }
                else
                {
                    var menuItemHelp = new Command(typeof(EHelpWeb).FullName, Localization.GetString("commandHelp"), assembly, typeof(EHelpWeb).FullName, Properties.Resources.icon_16x16_Help);
                    var menuItemConfiguration = new Command(typeof(CommandConfiguration).FullName, Localization.GetString("commandConfiguration"), assembly,
                        typeof(CommandConfiguration).FullName, Properties.Resources.CO_Configt16);

                    var menuItemMapAcc = new Command(typeof(CommandMapTypesToDuctAccesories).FullName, Localization.GetString("commandMapTypesToDuctAccesories"), assembly,
                        typeof(CommandMapTypesToDuctAccesories).FullName, Properties.Resources.CO_Configt16);

                    var menuItemStructuralOpeningConfig = new Command(typeof(CommandStructuralOpeningsConfig).FullName, Localization.GetString("CommandStructuralOpeningsConfig"), assembly,
                        typeof(CommandStructuralOpeningsConfig).FullName, Properties.Resources.CO_Configt16);

                    panel.CreatedPanel.AddStackedItems(GetDataFromCreatedMenuItem(menuItemConfiguration), GetDataFromCreatedMenuItem(menuItemMapAcc), GetDataFromCreatedMenuItem(menuItemStructuralOpeningConfig));

                    panel.CreatedPanel.AddSeparator();

                    panel.CreatedPanel.AddStackedItems(GetDataFromCreatedMenuItem(menuItemHelp), GetDataFromCreatedMenuItem(menuItemAbout2), GetDataFromCreatedMenuItem(menuItemAbout));
                }

                // Sets Visible to false on every panel item whose Name equals a listed GUID,
                // skipping nulls. The list holds exactly one GUID here, so the loop always runs.
                if (!CollectionUtils.IsNullOrEmptyIList(hideButtonGuids))
                {
                    var ribbonItems = panel.CreatedPanel.GetItems();
                    if (ribbonItems != null && ribbonItems.Count > 0)
                    {
                        foreach (var item in ribbonItems)
                        {
                            if (item != null && hideButtonGuids.Any(x => x == item.Name))
                            {
                                item.Visible = false;
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Both slots first get the interferenceCheck_gray32x32 image, so a failure while
            /// adding the badge still leaves an image. With update true, the large image is
            /// replaced by the result of ImageUtils.AddUpdateImage with RecommendedUpdate32.
            /// </summary>
            private static void SetBitmapForReadPushData(PushButtonData mainButton, bool update)
            {
                mainButton.Image = ImageUtils.BitmapToImageSource(global::BraveNo.Revit.CutOpeningPro.Properties.Resources.interferenceCheck_gray32x32);
                mainButton.LargeImage = ImageUtils.BitmapToImageSource(global::BraveNo.Revit.CutOpeningPro.Properties.Resources.interferenceCheck_gray32x32);

                if (update)
                {
                    try
                    {
                        // img is a local so it can be passed by ref; whatever AddUpdateImage
                        // leaves in it is wrapped in a new Bitmap for the large image.
                        Image img = global::BraveNo.Revit.CutOpeningPro.Properties.Resources.interferenceCheck_gray32x32;
                        ImageUtils.AddUpdateImage(ref img, global::BraveNo.Revit.CutOpeningPro.Properties.Resources.RecommendedUpdate32);
                        mainButton.LargeImage = ImageUtils.BitmapToImageSource(new Bitmap(img));
                    }
                    catch
                    {
                        // ignored
                    }
                }
            }

            /// <summary>
            /// Same scheme as SetBitmapForReadPushData, using the CO_Cut_out resource. Its only
            /// caller is the update button, which passes true.
            /// </summary>
            private static void SetBitmapForInserUpdatePushData(PushButtonData mainButton, bool update)
            {
                mainButton.Image = ImageUtils.BitmapToImageSource(global::BraveNo.Revit.CutOpeningPro.Properties.Resources.CO_Cut_out);
                mainButton.LargeImage = ImageUtils.BitmapToImageSource(global::BraveNo.Revit.CutOpeningPro.Properties.Resources.CO_Cut_out);

                if (update)
                {
                    try
                    {
                        Image img = global::BraveNo.Revit.CutOpeningPro.Properties.Resources.CO_Cut_out;
                        ImageUtils.AddUpdateImage(ref img, global::BraveNo.Revit.CutOpeningPro.Properties.Resources.RecommendedUpdate32);
                        mainButton.LargeImage = ImageUtils.BitmapToImageSource(new Bitmap(img));
                    }
                    catch
                    {
                        // ignored
                    }
                }
            }

            /// <summary>
            /// Copies a Command's name, text, assembly path, class name and tooltip into new
            /// PushButtonData. If the Command has a CreatedButton, images and long description come
            /// from it; otherwise they are converted from the Command's own bitmaps and
            /// description. Contextual help is always set to the EHelpWeb URL.
            /// </summary>
            private static PushButtonData GetDataFromCreatedMenuItem(Command menuItemInsertElements)
            {
                var pushButton = new PushButtonData(menuItemInsertElements.Name,
                                menuItemInsertElements.Text,
                                menuItemInsertElements.AssemblyPath,
                                menuItemInsertElements.ClassName) { ToolTip = menuItemInsertElements.ToolTip };

                if (menuItemInsertElements.CreatedButton != null)
                {
                    pushButton.Image = menuItemInsertElements.CreatedButton.Image;
                    pushButton.LargeImage = menuItemInsertElements.CreatedButton.LargeImage;
                    pushButton.ToolTipImage = menuItemInsertElements.CreatedButton.ToolTipImage;
                    pushButton.LongDescription = menuItemInsertElements.CreatedButton.LongDescription;
                }
                else
                {
                    pushButton.Image = ImageUtils.BitmapToImageSource(menuItemInsertElements.LargeImage);
                    pushButton.LargeImage = ImageUtils.BitmapToImageSource(menuItemInsertElements.LargeImage);
                    pushButton.ToolTipImage = ImageUtils.BitmapToImageSource(menuItemInsertElements.ToolTipImage);
                    pushButton.LongDescription = menuItemInsertElements.LongDescription;
                }
                pushButton.SetContextualHelp(new ContextualHelp(ContextualHelpType.ChmFile,EHelpWeb.GetHelpURL()));
                
                return pushButton;
            }
        }
    }
