// Stand-in for Autodesk.AutoCAD.GraphicsInterface.Drawable's drawing: an object draws itself into the
// WorldDraw it is given (the host only counts what is drawn), or through the drawable overrules that apply.
namespace Autodesk.AutoCAD.GraphicsInterface
{
    public abstract partial class Drawable
    {
        public virtual bool WorldDraw(WorldDraw wd)
        {
            wd.Drawn++;
            return true;
        }
    }
}
