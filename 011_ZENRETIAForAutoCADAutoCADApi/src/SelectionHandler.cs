/*
 * Tracks the pickfirst selection of the active AutoCAD document and republishes it through the
 * ObjectSelected event. A single lazily created instance subscribes to document activation,
 * deactivation and destruction. Activating a document hooks its selection-changed event and
 * immediately reports its current selection. Deactivating or destroying a document unhooks it
 * after publishing an empty selection.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using System;
using System.Collections.Generic;
using System.Linq;
using Document = Autodesk.AutoCAD.ApplicationServices.Document;

namespace ZENRETIA.ForAutoCAD.AutoCADApi
{
    public class ObjectSelectedEventArgs
    {
        public IEnumerable<ObjectId> SelectedObjects { get; }

        public ObjectSelectedEventArgs(IEnumerable<ObjectId> selectedObjects)
        {
            SelectedObjects = selectedObjects;
        }
    }

    public class SelectionHandler : IDisposable
    {
        private Document CurrentDocument => Application.DocumentManager.CurrentDocument;
        public static SelectionHandler Instance => _instance.Value;
        /// <summary>
        /// Empty after a document is unhooked, but a single ObjectId.Null while a document has
        /// nothing selected, so listeners can tell the two cases apart.
        /// </summary>
        public IEnumerable<ObjectId> SelectedObjects { get; private set; } = Enumerable.Empty<ObjectId>();

        public event EventHandler<ObjectSelectedEventArgs> ObjectSelected;

        private SelectionHandler()
        {
            // The current document is hooked at construction, since no DocumentActivated event
            // fires for a document that is already active.
            HandleDocument(CurrentDocument);

            Application.DocumentManager.DocumentToBeDeactivated += DocumentToBeDeactivated;
            Application.DocumentManager.DocumentActivated += DocumentActivated;
            Application.DocumentManager.DocumentToBeDestroyed += DocumentToBeDestroyed;
        }

        private void DocumentActivated(object sender, Autodesk.AutoCAD.ApplicationServices.DocumentCollectionEventArgs e)
        {
            HandleDocument(e.Document);
        }

        private void DocumentToBeDestroyed(object sender, Autodesk.AutoCAD.ApplicationServices.DocumentCollectionEventArgs e)
        {
            UnhandleDocument(e.Document);
        }

        private void DocumentToBeDeactivated(object sender, Autodesk.AutoCAD.ApplicationServices.DocumentCollectionEventArgs e)
        {
            UnhandleDocument(e.Document);
        }

        private void HandleDocument(Document handledDocument)
        {
            if (handledDocument != null)
            {
                handledDocument.ImpliedSelectionChanged += HandledDocument_ImpliedSelectionChanged;

                // Raising the handler directly pushes the document's existing selection to
                // listeners; sender is null in this case.
                HandledDocument_ImpliedSelectionChanged(null, null);
            }
        }

        private void UnhandleDocument(Document handledDocument)
        {
            // Listeners are told of the empty selection before the handler is detached.
            SelectedObjects = Enumerable.Empty<ObjectId>();
            ObjectSelected?.Invoke(this, new ObjectSelectedEventArgs(SelectedObjects));
            handledDocument.ImpliedSelectionChanged -= HandledDocument_ImpliedSelectionChanged;
        }

        private void HandledDocument_ImpliedSelectionChanged(object sender, EventArgs e)
        {
            // Reads from CurrentDocument rather than the sender, so the selection always comes
            // from the active document.
            var selectionResult = CurrentDocument.Editor.SelectImplied();

            if (selectionResult.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
            {
                // Stored as a deferred LINQ query over the selection set, so the projection is
                // re-run on each enumeration.
                SelectedObjects = selectionResult.Value.Cast<Autodesk.AutoCAD.EditorInput.SelectedObject>().Select(selectedObject => selectedObject.ObjectId);
            }
            else
            {
                SelectedObjects = new[] { ObjectId.Null };
            }

            ObjectSelected?.Invoke(sender, new ObjectSelectedEventArgs(SelectedObjects));
        }

        /// <summary>
        /// Lazy creates the instance on the first Instance access, which must happen where the
        /// DocumentManager is available.
        /// </summary>
        private static Lazy<SelectionHandler> _instance = new Lazy<SelectionHandler>(() =>
        {
            return new SelectionHandler();
        });

        public void Dispose()
        {
        }
    }
}
