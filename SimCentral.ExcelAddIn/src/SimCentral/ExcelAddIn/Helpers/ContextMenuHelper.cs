/*
 * Keeps a single "Variable Properties" button on Excel's cell context menu and sets whether it is
 * enabled. Each state update deletes any button already on the menu with that caption, then adds a
 * fresh one with the icon, caption and click callback, and stores it in contextMenuItem. Workbook
 * activation always enables it. The cell handler enables it only for suitable active-cell content.
 * The same callback delegate is attached on creation and detached before deletion.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using Ixvoto.Utilities.Logging;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using static SimCentral.ExcelAddIn.ConvertImage;

namespace SimCentral.ExcelAddIn.Helpers
{
    public partial class ContextMenuHelper
    {
        /// <summary>
        /// Built on first access and reused for the picture and mask of every button created
        /// afterwards.
        /// </summary>
        public readonly Lazy<ImageInfo> NextGenIco;

        private readonly Application application;
        /// <summary>
        /// Must be the same delegate instance for both AddEventHandler and RemoveEventHandler, or
        /// the removal will not match the attached handler.
        /// </summary>
        private readonly _CommandBarButtonEvents_ClickEventHandler callback;
        private CommandBarButton contextMenuItem;

        private void ApplicationWorkbookActivate(Workbook wb)
        {
            UpdateSimCentralButtonState(true);
        }

        /// <summary>
        /// Enables the button when the formula passes ValidSCValueFormula, or when both the
        /// displayed value and the formula are empty; for example, a blank cell enables it, while a
        /// cell holding only text disables it. Errors are logged and rethrown.
        /// </summary>
        private void HandleSimCentralButtonState(object sender, Range target, ref bool cancel)
        {
            try
            {
                var value = application.ActiveCell.Formula;
                var isEmptyCell = string.IsNullOrEmpty(FormulaEditorHelper.GetActiveCellValue(application));
                System.String value2 = value.ToString();
                if (SimCentralRibbonHelper.ValidSCValueFormula(value2) || (isEmptyCell && string.IsNullOrEmpty(value2)))
                {
                    UpdateSimCentralButtonState(true);
                }
                else
                {
                    UpdateSimCentralButtonState(false);
                }
            }
            catch (Exception ex)
            {
                LogUtilities.LogError(ex);
                throw;
            }
        }

        /// <summary>
        /// Recreating instead of toggling the existing control means repeated updates replace the
        /// button rather than adding more copies of it.
        /// </summary>
        private void UpdateSimCentralButtonState(bool isEnabled)
        {
            DeleteVariablePropertyButton();
            contextMenuItem = ContextMenuCommandCreator();
            if (contextMenuItem != null)
            {
                contextMenuItem.Enabled = isEnabled;
            }
        }

        public void DeleteVariablePropertyButton()
        {
            var cellContextMenu = application.CommandBars["Cell"];
            if (cellContextMenu == null)
            {
                LogUtilities.LogWarning("[DeleteVariablePropertyButton] Cannot find the cell context menu");
                return;
            }

            CommandBarButton variablePropertiesBtn = GetVariableButtonControl(cellContextMenu);

            if (variablePropertiesBtn != null)
            {
                LogUtilities.LogInfo("[DeleteVariablePropertyButton] A previous menu was found, removing it ");

                // Detaches the click callback from the old control before it is deleted.
                ComAwareEventInfo eventInfo = new ComAwareEventInfo(typeof(_CommandBarButtonEvents_Event), "Click");
                eventInfo.RemoveEventHandler(variablePropertiesBtn, callback);

                variablePropertiesBtn.Delete();
            }

            variablePropertiesBtn = GetVariableButtonControl(cellContextMenu);
            if (variablePropertiesBtn != null)
            {
                LogUtilities.LogInfo("[DeleteVariablePropertyButton] A previous menu was found, removing it ");
            }
        }

        /// <summary>
        /// Returns the first control whose caption matches the resource text, ignoring case, or
        /// null when none matches.
        /// </summary>
        internal static CommandBarButton GetVariableButtonControl(CommandBar cellContextMenu)
        {
            CommandBarButton contextMenuItem = null;
            // Dynamic access lets Caption be read from any control type the menu holds.
            foreach (dynamic control in cellContextMenu.Controls)
            {
                if (control.Caption.Equals(Properties.Resources.VariableProperties, StringComparison.OrdinalIgnoreCase))
                {
                    contextMenuItem = control;
                    break;
                }
            }
            return contextMenuItem;
        }
                
        internal CommandBarButton ContextMenuCommandCreator()
        {
            var cellContextMenu = application.CommandBars["Cell"];

            if (cellContextMenu == null)
            {
                LogUtilities.LogWarning("[ContextMenuCommandCreator] Cannot find the cell context menu");
                return null;
            }

            // The final true adds the control as temporary, so Office does not keep it after the
            // application closes.
            var variablePropertiesBtn = (CommandBarButton)cellContextMenu.Controls.Add(MsoControlType.msoControlButton, Type.Missing, Type.Missing, Type.Missing, true);

            if (variablePropertiesBtn != null)
            {
                variablePropertiesBtn.Picture = NextGenIco.Value.Image;
                // The mask is applied together with the picture so the icon draws with its
                // intended transparency.
                variablePropertiesBtn.Mask = NextGenIco.Value.Mask;
                variablePropertiesBtn.Caption = Properties.Resources.VariableProperties;
                ComAwareEventInfo eventInfo = new ComAwareEventInfo(typeof(_CommandBarButtonEvents_Event), "Click");
                eventInfo.AddEventHandler(variablePropertiesBtn, callback);
            }
            else
            {
                LogUtilities.LogError("[ContextMenuCommandCreator]Cannot create context menu !");
            }
            return variablePropertiesBtn;
        }
    }
}
