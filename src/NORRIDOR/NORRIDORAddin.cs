/*
 * Registers an AutoCAD extension application and command class, and provides one command that
 * exports the active Civil document to a file. The command builds an ExportModel from the active
 * document, stops with an error message if the drawing has no geometry, and otherwise shows a
 * modal dialog over that same model. After the user confirms, it fills one CpiContainerFile by
 * calling the category exporters in a fixed order, and passes each of them the same container and
 * model. It then writes the container to the path held by the model. The wait cursor is shown
 * while work runs and is set back to the arrow before the dialog and on each normal exit.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using AutoCAD.Extensions.UI.Runtime;
using NORRIDOR.Model;
using NORRIDOR.Model.Common;
using NORRIDOR.Model.Export;
using NORRIDOR.UI;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using NORRIDOR.Properties;
using Autodesk.Civil.ApplicationServices;

#region NORRIDOR

[assembly: ExtensionApplication(typeof(NORRIDOR.NORRIDORAddin))]
[assembly: CommandClass(typeof(NORRIDOR.NORRIDORAddin))]

#endregion

#region NORRIDOR Namespace

namespace NORRIDOR
{
    /// <summary>
    /// Add-in entry point. It passes its own type to the AutoCADAddin base constructor and exposes
    /// the export as an AutoCAD command.
    /// </summary>
    public class NORRIDORAddin : AutoCADAddin
    {
        /// <summary>
        ///     Current instance
        /// </summary>
        public static NORRIDORAddin Instance { get; private set; }

        /// <summary>
        ///     Constructor
        /// </summary>
        public NORRIDORAddin() : base(typeof(NORRIDORAddin))
        {
            // Each construction overwrites Instance, so it always refers to the last add-in object
            // created.
            Instance = this;
        }

        #region Commands

        /// <summary>
        /// The user types CPIXMLEXPORT at the AutoCAD command line to run this method.
        /// </summary>
        [CommandMethod("CPIXMLEXPORT")]
        public void CreateNORRIDOR()
        {
            // The wait cursor also covers building the ExportModel below, which reads from the
            // active Civil document.
            Mouse.OverrideCursor = Cursors.Wait;
            var cpiId = new CpiId();
            var exportModel = new ExportModel(CivilApplication.ActiveDocument);
            // An empty drawing ends the command before any dialog is shown. The cursor goes back
            // to the arrow only after the user closes the error box.
            if (exportModel.IsEmptyDrawing())
            {
                MessageBox.Show(Resources.NoGeomtryError, Resources.NoGeomtry, MessageBoxButton.OK,
                    MessageBoxImage.Error);
                Mouse.OverrideCursor = Cursors.Arrow;
                return;
            }

            // The dialog and every exporter below receive this same exportModel instance, so
            // whatever the dialog leaves in it is what the exporters and the file writer see.
            var dialog = new CpiExportDialog(exportModel);
            Mouse.OverrideCursor = Cursors.Arrow;
            // ShowModalWindow returns a nullable bool. Null and false both count as cancel, which
            // returns with nothing exported. The cursor is already the arrow at that point.
            if (!Application.ShowModalWindow(dialog).GetValueOrDefault(false)) return;

            // Wait cursor is restored for the whole export sequence, because the dialog left it as
            // the arrow.
            Mouse.OverrideCursor = Cursors.Wait;
            // One container collects the output of every exporter and is written to disk once at
            // the end.
            var norriDor = new CpiContainerFile();

            // Corridors
            try
            {
                // Each export step has its own try/catch. A failure skips only that category and
                // shows a warning. Whatever the earlier steps already added to norriDor stays, and
                // the later steps still run.
                CorridorsHandling.ExportCorridors(norriDor, exportModel);
            }
            catch
            {
                // The warning box ends the wait state only while it is open. Setting Wait again
                // keeps the cursor correct for the remaining exporters.
                MessageBox.Show(Resources.ErrorCorridor, Resources.Error, MessageBoxButton.OK,
                    MessageBoxImage.Warning);
                Mouse.OverrideCursor = Cursors.Wait;
            }


            // Pipes
            try
            {
                NetworksHandling.ExportPipe(norriDor, exportModel);
            }
            catch
            {
                MessageBox.Show(Resources.ErrorPipe, Resources.Error, MessageBoxButton.OK, MessageBoxImage.Warning);
                Mouse.OverrideCursor = Cursors.Wait;
            }

            // Pressure Network
            try
            {
                // Pressure networks are exported in their own step, separate from the gravity pipe
                // networks handled just above.
                PressureNetworkHandling.ExportPressureNetwork(norriDor, exportModel);
            }
            catch
            {
                MessageBox.Show(Resources.ErrorPipe, Resources.Error, MessageBoxButton.OK,
                    MessageBoxImage.Warning);
                Mouse.OverrideCursor = Cursors.Wait;
            }

            // Surface
            try
            {
                SurfacesHandling.ExportSurfaces(norriDor, exportModel);
            }
            catch
            {
                MessageBox.Show(Resources.ErrorSurface, Resources.Error, MessageBoxButton.OK, MessageBoxImage.Warning);
                Mouse.OverrideCursor = Cursors.Wait;
            }

            // Line
            try
            {
                LinesHandling.ExportLines(norriDor, exportModel);
            }
            catch
            {
                MessageBox.Show(Resources.ErrorLine, Resources.Error, MessageBoxButton.OK, MessageBoxImage.Warning);
                Mouse.OverrideCursor = Cursors.Wait;
            }

            // Parcel
            try
            {
                ParcelHandling.ExportParcels(norriDor, exportModel);
            }
            catch
            {
                MessageBox.Show(Resources.ErrorParcel, Resources.Error, MessageBoxButton.OK, MessageBoxImage.Warning);
                Mouse.OverrideCursor = Cursors.Wait;
            }

            // Point
            try
            {
                PointHandling.ExportPoints(norriDor, exportModel);
            }
            catch
            {
                MessageBox.Show(Resources.ErrorPoints, Resources.Error, MessageBoxButton.OK, MessageBoxImage.Warning);
                Mouse.OverrideCursor = Cursors.Wait;
            }

            // Hatch
            try
            {
                HatchHandling.ExportHatches(norriDor, exportModel);
            }
            catch
            {
                MessageBox.Show(Resources.ErrorHatch, Resources.Error, MessageBoxButton.OK, MessageBoxImage.Warning);
                Mouse.OverrideCursor = Cursors.Wait;
            }


            // Alignments
            try
            {
                AlignmentHandling.ExportAlignments(norriDor, exportModel);
            }
            catch
            {
                MessageBox.Show(Resources.ErrorAlignment, Resources.Error, MessageBoxButton.OK, MessageBoxImage.Warning);
                Mouse.OverrideCursor = Cursors.Wait;
            }

            // GIS
            try
            {
                GISHandling.ExportGISData(norriDor, exportModel);
            }
            catch
            {
                MessageBox.Show(Resources.ErrorGIS, Resources.Error, MessageBoxButton.OK,
                    MessageBoxImage.Warning);
                Mouse.OverrideCursor = Cursors.Wait;
            }

            // Solids
            try
            {
                SolidsHandling.ExportSolids(norriDor, exportModel);
            }
            catch
            {
                MessageBox.Show(Resources.ErrorSolids, Resources.Error, MessageBoxButton.OK,
                    MessageBoxImage.Warning);
                Mouse.OverrideCursor = Cursors.Wait;
            }

            // Blocks
            try
            {
                BlockHandling.ExportBlocks(norriDor, exportModel);
            }
            catch
            {
                MessageBox.Show(Resources.ErrorBlock, Resources.Error, MessageBoxButton.OK,
                    MessageBoxImage.Warning);
                Mouse.OverrideCursor = Cursors.Wait;
            }

            // Write XML-File
            try
            {
                // The add-in assembly version is passed as a string to ToNorriDorFile along with the
                // export model. The target path comes from the model's CpiFilePath, which the
                // shown code reads only after the dialog returns true.
                norriDor.ToNorriDorFile(new FileInfo(exportModel.CpiFilePath),
                    typeof(NORRIDORAddin).Assembly.GetName().Version.ToString(), exportModel);
            }
            catch
            {
                // A write failure shows a warning. No other step runs after this one, so the
                // command ends here.
                MessageBox.Show(Resources.ErrorWrite, Resources.Error, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            finally
            {
                // The finally block restores the arrow cursor whether the write succeeds or
                // throws.
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }

        #endregion

        /// <summary>
        ///     Create more ribbons, dockable palettes & other UI stuff
        /// </summary>
        protected override void CreateRibbon()
        {
        }
    }
}

#endregion
