// Stand-in for AutoCAD.Extensions.EditorInput.PromptEntityIdResult<T>: the status of an entity pick and
// the picked entity's typed id.
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using AutoCAD.Extensions.DatabaseServices;

namespace AutoCAD.Extensions.EditorInput
{
    public class PromptEntityIdResult<T> where T : DBObject
    {
        public PromptEntityIdResult(PromptStatus status, ObjectId<T> pickedEntity) { Status = status; PickedEntity = pickedEntity; }
        public PromptStatus Status { get; }
        public ObjectId<T> PickedEntity { get; }
    }
}
