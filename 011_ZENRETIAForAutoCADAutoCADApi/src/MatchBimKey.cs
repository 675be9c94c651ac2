/*
 * Copies BIM keys from one source entity onto destination entities that the user picks one at a
 * time. The source comes from the pickfirst selection if exactly one object was preselected and it
 * carries keys. Otherwise the user is prompted until they pick a keyed object or cancel.
 * Destinations are restricted to the source's class and its subclasses. A destination that already
 * has keys is overwritten only after the user confirms.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using AutoCAD.Extensions.DatabaseServices;
using ZENRETIA.ForAutoCAD.AutoCADApi.BIMElements;
using ZENRETIA.ForAutoCAD.AutoCADApi.Properties;
using ZENRETIA.ForAutoCAD.Mappings.DinSpec;
using ZENRETIA.ForAutoCAD.WebApi;
using System.Threading.Tasks;

namespace ZENRETIA.ForAutoCAD.AutoCADApi
{
    public class MatchBimKey
    {
        /// <summary>
        /// Not readonly: ExecuteAsync replaces it when the preselected object is unusable.
        /// </summary>
        private ObjectId _sourceObject;
        private readonly Editor _currentEditor;
        private readonly ZENRETIAService _zenretiaService;

        public MatchBimKey(ZENRETIAService zenretiaService)
        {
            _currentEditor = Application.DocumentManager.CurrentDocument.Editor;
            _zenretiaService = zenretiaService;
            // Captured in the constructor, so the pickfirst set must exist when the command object
            // is created, before any prompt clears it.
            _sourceObject = GetImpliedSelection();
        }

        public async Task ExecuteAsync()
        {
            // A preselected object without keys is treated like no preselection, and the user is
            // asked for a source.
            if (_sourceObject.IsNull || !XDataHelper.HasBIMKey(_sourceObject, out var bimKeys))
            {
                _sourceObject = PromptSourceObject(out bimKeys);

                if (_sourceObject.IsNull)
                    return;
            }

            await PromptAndUpdateDestinationObjects(bimKeys);
        }

        private async Task PromptAndUpdateDestinationObjects(BIMKeyDictionary bimKeys)
        {
            var promptDestinationOptions = new PromptEntityOptions("\n" + Resources.SelectDestinationObjects);
            var typeOfSource = _sourceObject.GetUnderlyingType();
            promptDestinationOptions.SetRejectMessage(string.Format(Resources.SelectEntityOfType, typeOfSource.Name));
            // false allows subclasses of the source type as well as the exact type.
            promptDestinationOptions.AddAllowedClass(typeOfSource, false);

            // Read once here and passed to every CreateAsync call in the loop, instead of
            // reloading it per pick.
            var dinspecMappingFile = DinspecMappingFile.Read();

            bool continueMatch = true;

            // Keeps prompting after each update; any non-OK result (Esc, Enter or an error) ends
            // the command.
            while (continueMatch)
            {
                var selectedObject = _currentEditor.GetEntity(promptDestinationOptions);

                if (selectedObject.Status == PromptStatus.OK)
                {
                    var bimElement = await BIMElement.CreateAsync(selectedObject.ObjectId, _zenretiaService, dinspecMappings: dinspecMappingFile);

                    // The short-circuit means the overwrite question is asked only when the
                    // destination already holds a key.
                    if (!bimElement.HasBimKey || PromptOverwriteBimKey())
                    {
                        await bimElement.UpdateBimKeysAsync(bimKeys, true);
                    }
                }
                else
                {
                    continueMatch = false;
                }
            }
        }

        /// <summary>
        /// Picking an object without keys simply repeats the prompt through recursion. Cancelling
        /// returns ObjectId.Null with null keys, which ExecuteAsync treats as abort.
        /// </summary>
        private ObjectId PromptSourceObject(out BIMKeyDictionary bimKeys)
        {
            var selectedObject = _currentEditor.GetEntity("\n" + Resources.SelectSourceObject);

            if (selectedObject.Status == PromptStatus.OK)
            {
                var selectedObjectId = selectedObject.ObjectId;
                if (XDataHelper.HasBIMKey(selectedObjectId, out bimKeys))
                {
                    return selectedObjectId;
                }
                else
                {
                    return PromptSourceObject(out bimKeys);
                }
            }
            else
            {
                bimKeys = null;
                return ObjectId.Null;
            }
        }

        private bool PromptOverwriteBimKey()
        {
            var promptResult = _currentEditor.GetKeywords(Resources.PromptOverwriteMessage, new[] { Resources.Yes, Resources.No });

            switch (promptResult.Status)
            {
                case PromptStatus.OK:
                case PromptStatus.Keyword:
                    // The comparison uses the localized Yes string, so it matches the keyword list
                    // built just above.
                    return promptResult.StringResult == Resources.Yes;
                default:
                    return false;
            }
        }

        private ObjectId GetImpliedSelection()
        {
            var selectionResult = _currentEditor.SelectImplied();

            // More than one preselected object is ignored, so the user is prompted for a single
            // source.
            if (selectionResult.Status == PromptStatus.OK && selectionResult.Value.Count == 1)
            {
                var selectedObjectId = selectionResult.Value.GetObjectIds()[0];
                return selectedObjectId;
            }

            return ObjectId.Null;
        }
    }
}
