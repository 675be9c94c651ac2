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
        /// Restricts the overrule to objects carrying xdata under the ZENRETIA application name.
        /// </summary>
        public HasBimDataOverrule()
        {
            SetXDataFilter("ZENRETIA");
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
