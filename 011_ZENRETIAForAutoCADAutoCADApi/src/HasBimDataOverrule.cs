using Autodesk.AutoCAD.GraphicsInterface;

namespace ZENRETIA.ForAutoCAD.AutoCADApi
{
    public class HasBimDataOverrule : DrawableOverrule
    {
        private static HasBimDataOverrule _instance;

        public static HasBimDataOverrule Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new HasBimDataOverrule();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Restricts the overrule to objects carrying keys: XDataHelper writes them into the
        /// extension dictionary entry "ZENRETIA" (XData is only its fallback read).
        /// </summary>
        public HasBimDataOverrule()
        {
            SetExtensionDictionaryEntryFilter(XDataHelper.zenretiaApplication);
        }

        /// <summary>
        /// Draws nothing extra and reports drawing as complete for filtered objects.
        /// </summary>
        public override bool WorldDraw(Drawable drawable, WorldDraw wd)
        {
            return true;
        }
    }
}
