/*
 * Adds an icon menu for a single selected graphical flowsheet, letting the user set its thumbnail
 * from an image file or from the clipboard. The constructor receives the clipboard, file dialog,
 * message and environment services. Initialize stores the editor and points the file dialog at the
 * Pictures folder, with a filter built from the installed GDI+ image encoders. Both commands check
 * the image against a 1 MB byte limit, then store the image Base64-encoded in the flowsheet's
 * "Thumbnail" graphical property. Images over the limit trigger a warning message instead.
 */
namespace SimCentral.Client.SimEditor.ViewModel.ContextMenu
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Drawing.Imaging;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Media.Imaging;
    using SimCentral.Client.IUIServices;
    using SimCentral.Client.SimEditor.Interfaces;
    using SimCentral.Client.SimEditor.View;
    using SimCentral.Client.View.CopyPaste;
    using Ixvoto.Utilities.Env;
    using Shared.Interfaces;
    using Ixvoto.Utilities.Utilities;
    /// <summary>
    /// This Plugin actually implements the functionalities for selecting icon from file system, from clip board, etc.
    /// </summary>
    [Export(typeof(ISimEditorPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SelectIconStrategy : IMenuStrategy
    {
        /// <summary>
        /// The editor view model
        /// </summary>
        private ISimulationEditorDiagramViewModel editor = null!;
        /// <summary>
        /// Gives access to the file system and special folders, used both for the dialog's start
        /// folder and for reading the chosen file.
        /// </summary>
        private readonly ISystemEnvironment systemEnvironment;
        private readonly IClipboardManager clipboardManager;
        private readonly IFileDialogService fileDialogService;
        private readonly IDisplayMessageService displayMessageService;

        public double MenuOrder { get { return 451; } }

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectIconStrategy"/> class.
        /// </summary>
        [ImportingConstructor]
        public SelectIconStrategy(IClipboardManager clipboardManager, IFileDialogService fileDialogService, IDisplayMessageService displayMessageService, ISystemEnvironment sysEnv)
        {
            // Each dependency is checked for null before any field is assigned.
            clipboardManager.ThrowIfNullArgument(nameof(clipboardManager));
            fileDialogService.ThrowIfNullArgument(nameof(fileDialogService));
            displayMessageService.ThrowIfNullArgument(nameof(displayMessageService));
            sysEnv.ThrowIfNullArgument(nameof(sysEnv));

            this.clipboardManager = clipboardManager;
            this.fileDialogService = fileDialogService;
            this.displayMessageService = displayMessageService;
            this.systemEnvironment = sysEnv;
        }


        public void Initialize(ISimCanvas canvas, ISimulationEditorDiagramViewModel viewModel)
        {
            this.editor = viewModel;
            // Both dialog settings are applied once here and reused every time the file command
            // runs.
            this.fileDialogService.InitialDirectory = this.systemEnvironment.GetSpecialFolderPath(Environment.SpecialFolder.MyPictures);
            this.fileDialogService.FilterCriteria = SelectIconStrategy.GetImageFilterCriteria();
        }

        /// <summary>
        /// A sub-flowsheet's node (alone in the selection) gets the icon menu: a picture file, or the clipboard's
        /// image when it holds one.
        /// </summary>
        public IList<IMenuItem> GetMenuConfiguration(MenuType menuType)
        {
            // Any other menu type, or a selection of zero or several items, gets no icon menu.
            if (menuType != MenuType.GraphicalFlowsheet || this.editor.GetSelectedItems().Count() != 1)
            {
                return null;
            }

            var cacheMenu = this.editor.GetPlugin<ISimEditorCacheMenu>();
            var menuItem = ContextMenuUtility.GetMenuItem(cacheMenu, SimEditorResources.FlowsheetIcon, null, "SelectIcon");
            // The menu item comes back from the cache plugin, so its old children are cleared
            // before the current ones are added.
            ContextMenuUtility.ClearMenu(menuItem);
            menuItem.AddMenuItem(ContextMenuUtility.GetMenuItem(cacheMenu, SimEditorResources.SelectIconFromFile,
                new Ixvoto.Utilities.ViewModel.DelegateCommand(_ => this.SelectFlowsheetIconCommand())));
            // The clipboard item is offered only if the clipboard holds an image when the menu
            // opens; SetFromClipBoard checks this again when clicked.
            if (this.clipboardManager.ContainsImage())
            {
                menuItem.AddMenuItem(ContextMenuUtility.GetMenuItem(cacheMenu, SimEditorResources.SelectIconFromClipboard,
                    new Ixvoto.Utilities.ViewModel.DelegateCommand(_ => this.SetFromClipBoard())));
            }

            return new List<IMenuItem> { menuItem };
        }

        /// <summary>
        /// Builds a file-dialog filter string. For example, encoders A (*.X) and B (*.Y) give "All
        /// images (*.X;*.Y)|*.X;*.Y|A files (*.X)|*.X|B files (*.Y)|*.Y".
        /// </summary>
        private static string GetImageFilterCriteria()
        {
            StringBuilder strExts = new StringBuilder();
            string strExtSep = string.Empty;

            ImageCodecInfo[] ifci = ImageCodecInfo.GetImageEncoders();
            Dictionary<string, string> descToExt = new Dictionary<string, string>();
            foreach (ImageCodecInfo info in ifci)
            {
                // The separator is empty before the first extension and ";" after it, so the
                // combined list has no leading semicolon.
                strExts.Append(strExtSep);
                strExts.Append(info.FilenameExtension);
                strExtSep = ";";
                descToExt.Add(string.Format(CultureInfo.CurrentCulture, "{0} files ({1})", info.FormatDescription, info.FilenameExtension), info.FilenameExtension);
            }

            StringBuilder filter = new StringBuilder();
            // With no encoders, the "All images" entry is left out.
            if (strExts.Length > 0)
            {
                filter.AppendFormat(
                    CultureInfo.CurrentCulture,
                    "{0}({1})|{1}",
                    "All images ",
                    strExts);
            }

            foreach (var kvp in descToExt)
            {
                // Each per-format entry starts with "|", so it joins onto the "All images" pair.
                filter.AppendFormat(
                    CultureInfo.CurrentCulture,
                    "|{0}|{1}",
                    kvp.Key,
                    kvp.Value);
            }

            return filter.ToString();
        }

        public void Dispose()
        {
            this.editor = null!;
        }

        private void SelectFlowsheetIconCommand()
        {
            // An empty FileName after the dialog closes means there is nothing to load.
            fileDialogService.OpenFile();

            if (!string.IsNullOrEmpty(fileDialogService.FileName))
            {
                // The size is checked on disk before the file is read, against 1048576 bytes (1
                // MB). A file of exactly that size is accepted.
                if (systemEnvironment.GetFileInfoLength(fileDialogService.FileName) <= 1048576)
                {
                    SimGraphicalFlowsheetViewModel? model = editor.GetSelectedItems().OfType<SimGraphicalFlowsheetViewModel>().First();
                    if (model != null)
                    {
                        // The file's raw bytes are stored in their original format, not
                        // re-encoded. At the limit, 1048576 bytes become 1398104 Base64
                        // characters.
                        string b64Image = System.Convert.ToBase64String(this.systemEnvironment.FileReadAllBytes(fileDialogService.FileName));

                        IReadOnlyDictionary<string, string> properties = new Dictionary<string, string>() { { "Thumbnail", b64Image } };
                        model.GraphicalFlowsheet.UpdateGraphicalProperties(properties);
                    }
                }
                else
                {
                    displayMessageService.DisplayMessage("Selected icon size should not be greater than 1 MB!", "Error Loading Image",
                        MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            }
        }

        private void SetFromClipBoard()
        {
            // First throws if no graphical flowsheet is selected, so the null check below only
            // passes non-null models through.
            SimGraphicalFlowsheetViewModel? model = editor.GetSelectedItems().OfType<SimGraphicalFlowsheetViewModel>().First();
            // The clipboard is checked again because its contents may have changed since the menu
            // was built.
            if (model != null && clipboardManager.ContainsImage())
            {
                BitmapSource image = clipboardManager.GetImage();
                using (MemoryStream stream = new MemoryStream())
                {
                    // The clipboard bitmap is always re-encoded as PNG, so the stored thumbnail is
                    // PNG whatever its source.
                    PngBitmapEncoder encoder = new PngBitmapEncoder();
                    encoder.Frames.Add(BitmapFrame.Create(image));
                    encoder.Save(stream);
                    var bytes = stream.ToArray();
                    // The limit applies to the encoded PNG bytes, not to the raw bitmap, so a
                    // large but simple image may still fit.
                    if (bytes.Length <= 1048576)
                    {
                        string b64Image = System.Convert.ToBase64String(bytes);

                        IReadOnlyDictionary<string, string> properties = new Dictionary<string, string>() { { "Thumbnail", b64Image } };
                        model.GraphicalFlowsheet.UpdateGraphicalProperties(properties);
                    }
                    else
                    {
                        displayMessageService.DisplayMessage("Clipboard Image should not be greater than 1 MB!\nSelect a smaller region/image.",
                            "Error Loading Image",
                            MessageBoxButton.OK,
                            MessageBoxImage.Exclamation);
                    }
                }
            }
        }
    }
}
