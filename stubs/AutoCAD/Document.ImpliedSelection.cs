// Stand-in for Autodesk.AutoCAD.ApplicationServices.Document's pick-first selection event.
namespace Autodesk.AutoCAD.ApplicationServices
{
    public partial class Document
    {
        public event EventHandler ImpliedSelectionChanged;

        /// <summary>
        /// Called only from Editor.SetImpliedSelection, whereas AutoCAD also raises the event as
        /// the user picks objects.
        /// </summary>
        internal void RaiseImpliedSelectionChanged() => ImpliedSelectionChanged?.Invoke(this, EventArgs.Empty);
    }
}
