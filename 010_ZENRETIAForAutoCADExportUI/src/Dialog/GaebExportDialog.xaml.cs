/*
 * A modal WPF dialog that edits a GAEB export options object in place through data binding and
 * offers the values of the GAEB data exchange phase enum for selection.
 */
using ZENRETIA.ForAutoCAD.Export.GAEB;
using ZENRETIA.ForAutoCAD.Export.UI.Resources;
using AutoCAD.Extensions.UI.Dialogs;
using AutoCAD.Extensions.UI.Runtime;
using NTI.Toolkit.WPF.Utilities;
using System.Collections.Generic;

namespace ZENRETIA.ForAutoCAD.Export.UI.Dialog
{
    public partial class GaebExportDialog : AddinBaseDialog
    {
        public static IEnumerable<EnumerationMember> AvailableGaebExchangePhases
        {
            get;
        } = new EnumerationExtension(typeof(GaebDataExchangePhase)).GetEnumValues();

        public GaebExportDialog(GaebExportOptions exportOptions, AutoCADAddin addin)
            : base(addin)
        {
            // The dialog edits the caller's own options object, so the caller reads the user's
            // choices from that same instance after the dialog closes.
            this.DataContext = exportOptions;
            InitializeComponent();
        }
    }
}
