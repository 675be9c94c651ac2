/*
 * Small helpers for AutoCAD objects and classification titles. Also summing helpers for Pricing
 * and Quantity values, built on their + operators.
 */
using ZENRETIA.ForAutoCAD.WebApi;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZENRETIA.ForAutoCAD.AutoCADApi
{
    public static class Extensions
    {
        /// <summary>
        /// Civil 3D COGO points expose their name under "PointName"; every other class uses "Name".
        /// </summary>
        public static string GetNameProperty(this Autodesk.AutoCAD.DatabaseServices.ObjectId entityId)
        {
            return entityId.ObjectClass.Name switch
            {
                "AeccDbCogoPoint" => "PointName",
                _ =>                 "Name"
            };
        }

        public static string GetTitle(this Fdata.Dbd.Classification.ClassificationSystemService classificationSystemService, string key, Fdata.Dbd.Classification.ClassificationSystem classificationSystem)
        {
            // Starts from the key and appends the caption only when one exists: key "A1" with
            // caption "Wall" gives "A1 - Wall"; with no caption, just "A1".
            var title = key;

            var caption = classificationSystemService.GetCaption(key, classificationSystem);
            if (caption != null)
            {
                title += " - " + caption;
            }

            return title;
        }

        public static Pricing Sum(this IEnumerable<Pricing> source)
        {
            // An empty sequence yields a Pricing with no price parts instead of throwing.
            return source.Any() 
                ? source.Aggregate((p1, p2) => p1 + p2) 
                : new Pricing(new List<WebApi.BIMServiceReference.BIMPricePart>());
        }

        public static Quantity Sum(this IEnumerable<Quantity> source)
        {
            // No seed is given, so an empty sequence makes Aggregate throw
            // InvalidOperationException, unlike the Pricing overload.
            return source.Aggregate((q1, q2) => q1 + q2);
        }

        public static Pricing Sum<TSource>(this IEnumerable<TSource> source, Func<TSource, Pricing> selector)
        {
            return source.Select(selector).Sum();
        }

        public static Quantity Sum<TSource>(this IEnumerable<TSource> source, Func<TSource, Quantity> selector)
        {
            return source.Select(selector).Sum();
        }
    }
}
