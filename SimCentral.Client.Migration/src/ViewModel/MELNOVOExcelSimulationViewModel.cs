/*
 * Backs the ribbon group with two commands. One opens the Excel macro workbook under the entry
 * assembly's Extensions\Migration folder. The other uses an XSL stylesheet to transform a
 * user-chosen XML file into a .simx file beside it, then imports that file into the client data
 * model. Each command can run only while its workbook or stylesheet exists. File, transform and
 * XML errors are caught and shown as error messages; other exceptions propagate to the caller.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Xml;
using System.Xml.Xsl;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Env;
using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.Migration.Resources;
using SimCentral.Client.ViewModel.Helpers;

namespace SimCentral.Client.Migration.ViewModel
{
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class MELNOVOExcelSimulationViewModel
    {
        private readonly ISystemEnvironment sysEnv;
        private readonly IDisplayMessageService displayMessageService;
        private readonly IFileDialogService fileDialogService;
        private readonly IClientDataModel clientDataModel;
        private readonly IExperimentalFeatures experimentalFeatures;
        private readonly string templateFilePath;

        [ImportingConstructor]
        public MELNOVOExcelSimulationViewModel(ISystemEnvironment sysEnvironment, IDisplayMessageService messageService, 
            IFileDialogService fileDialogService, IClientDataModel clientDataModel, 
            IExperimentalFeatures experimentalFeatures)
        {
            sysEnvironment.ThrowIfNullArgument(nameof(sysEnvironment));
            messageService.ThrowIfNullArgument(nameof(messageService));
            fileDialogService.ThrowIfNullArgument(nameof(fileDialogService));
            clientDataModel.ThrowIfNullArgument(nameof(clientDataModel));
            experimentalFeatures.ThrowIfNullArgument(nameof(experimentalFeatures));

            this.fileDialogService = fileDialogService;
            this.clientDataModel = clientDataModel;
            this.experimentalFeatures = experimentalFeatures;
            // Read once at construction, so a later change to the experimental feature is not
            // reflected by this instance.
            this.IsImportGenericXmlOn = this.experimentalFeatures.IsExperimentalFeatureOn("ImportGenericXml");

            this.fileDialogService.DefaultExtType = ".xml";
            this.fileDialogService.FilterCriteria = "XML (*.xml)|*.xml";

            this.displayMessageService = messageService;
            this.sysEnv = sysEnvironment;
            // The paths are relative to the entry assembly's folder, so "C:\App\Client.exe" gives
            // "C:\App\Extensions\Migration\P2ToExcel.xlsm". A null directory becomes empty,
            // leaving a relative path.
            this.templateFilePath = Path.Combine(Path.GetDirectoryName(this.sysEnv.GetEntryAssembly()) ?? string.Empty, "Extensions\\Migration\\P2ToExcel.xlsm");
            this.XslFilePath = Path.Combine(Path.GetDirectoryName(this.sysEnv.GetEntryAssembly()) ?? string.Empty, "Extensions\\Migration\\Generic\\SimpleXml.xsl");

            // The can-execute lambdas call FileExists on every evaluation, so a command is enabled
            // again as soon as its file appears.
            this.OpenMigrationExcelFileCommand = new DelegateCommand(this.LaunchExcelTemplateFile, () => this.sysEnv.FileExists(this.templateFilePath));
            this.ImportGenericXmlFlowsheetCommand = new DelegateCommand(this.ImportGenericXml, () => this.sysEnv.FileExists(this.XslFilePath));
        }

        public ICommand OpenMigrationExcelFileCommand { get; }

        public ICommand ImportGenericXmlFlowsheetCommand { get; }

        public bool IsImportGenericXmlOn { get; }

        /// <summary>
        /// Public and settable; both the can-execute check and ImportGenericXml read it when they
        /// run, so assigning it changes which stylesheet is used.
        /// </summary>
        public string XslFilePath { get; set; }

        /// <summary>
        /// Only IOException is reported; any other exception from OpenFile reaches the caller.
        /// </summary>
        private void LaunchExcelTemplateFile()
        {
            try
            {
                this.sysEnv.OpenFile(this.templateFilePath);
            }
            catch (IOException ioe)
            {
                this.displayMessageService.DisplayMessage(MigrationResources.XLSMFileOpenErrorMessage + Environment.NewLine + ioe.Message, MigrationResources.Title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void ImportGenericXml()
        {
            try
            {
                // The dialog call sits inside the try, so I/O errors raised by it are reported
                // too.
                this.fileDialogService.OpenFile();
                string filepath = this.fileDialogService.FileName;

                // File.Exists is called directly here, not through sysEnv as the can-execute
                // checks are.
                if (!string.IsNullOrEmpty(filepath) && File.Exists(filepath))
                {
                    string fileNamePhrase = Path.GetFileNameWithoutExtension(filepath);
                    string filePathPhrase = Path.GetDirectoryName(filepath);
                    // The output goes beside the input with a .simx extension: "D:\in\Plant.xml"
                    // becomes "D:\in\Plant.simx".
                    string outputFilePath = Path.Combine(filePathPhrase, fileNamePhrase + ".simx");

                    // The stylesheet is loaded on every import, so edits to the .xsl take effect
                    // without a restart.
                    XslCompiledTransform xslt = new XslCompiledTransform();
                    xslt.Load(this.XslFilePath);
                    xslt.Transform(filepath, outputFilePath);

                    // The import runs only after the transform has written the whole output, and
                    // the .simx file stays on disk afterwards.
                    SimulationHelper.ImportSelectedSimulation(this.clientDataModel, outputFilePath);
                }
            }
            catch (IOException ioe)
            {
                this.displayMessageService.DisplayMessage(MigrationResources.XmlFileOpenErrorMessage + Environment.NewLine + ioe.Message, MigrationResources.ImportGenericXmlTitle, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (XsltException xsltex)
            {
                var r = MigrationResources.XmlFileTransformErrorMessage + Environment.NewLine + xsltex.Message;
                // The inner exception's message and the stylesheet's source URI are added only
                // when an inner exception exists; without one, the message has just two parts.
                if (xsltex.InnerException != null)
                {
                    r = r + Environment.NewLine + xsltex.InnerException.Message + Environment.NewLine + Environment.NewLine + xsltex.SourceUri;
                }

                this.displayMessageService.DisplayMessage(r, MigrationResources.ImportGenericXmlTitle, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (XmlException xmlex)
            {
                // XmlException covers malformed input or stylesheet XML that is not already
                // wrapped in an XsltException.
                this.displayMessageService.DisplayMessage(MigrationResources.XmlFileErrorMessage + Environment.NewLine + xmlex.Message, MigrationResources.ImportGenericXmlTitle, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
