/*
 * Extracts DIN SPEC feature data from AutoCAD entities. A mapping file picks a mapping by the
 * entity's runtime type. That mapping yields the DIN SPEC type, the element id and the feature
 * values. A merge helper combines two feature sets by feature id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using ZENRETIA.ForAutoCAD.Mappings.DinSpec;
using ZENRETIA.ForAutoCAD.WebApi.BIMServiceReference;
using ZENRETIA.ForAutoCAD.Mappings.DinSpec.TypeMappings;
using AutoCAD.Extensions.DatabaseServices;
using static ZENRETIA.ForAutoCAD.Mappings.DinSpec.Extensions;

namespace ZENRETIA.ForAutoCAD.AutoCADApi
{
    public static class DINSPECFeatures
    {
        /// <summary>
        /// Reads the mapping file on every call and opens the entity read-only in its own
        /// transaction. The result is null when the entity type has no mapping, or when the mapping
        /// yields no type or no element id. FeatureSets stays unset in the result.
        /// </summary>
        public static DINSPECFeatureSet GetDINSPECFeatureSet(this ObjectId entityId)
        {
            var mappingFile = DinspecMappingFile.Read();

            return TransactionHelper.Wrap(ta =>
            {
                using (var entity = ta.GetObject(entityId, OpenMode.ForRead))
                {
                    var mapping = mappingFile.GetMappingFor(entity.GetType());

                    if (mapping is null)
                        return null;

                    var typeAndElementId = mapping.GetDinspecType(entity, ta);
                    if (typeAndElementId is null || typeAndElementId.Value.Item2 is null)
                        return null;

                    // UnitHandling.Convert is passed in, so the feature values are unit-converted
                    // rather than taken raw.
                    var features = mapping.GetMappedFeaturesValues(entity, UnitHandling.Convert);

                    return new DINSPECFeatureSet
                    {
                        ElementId = (Guid)typeAndElementId.Value.Item2,
                        FeatureValues = features
                    };
                }
            });
        }

        public static bool HasDINSPECFeatureSet(this ObjectId entityId, out DINSPECFeatureSet dinspecFeatures)
        {
            dinspecFeatures = entityId.GetDINSPECFeatureSet();
            return dinspecFeatures != null;
        }

        /// <summary>
        /// Uses a caller-supplied mapping file, so batch callers avoid re-reading it. Returns null
        /// when no mapping exists for the type.
        /// </summary>
        public static (string Type, Guid? ElementId)? GetDinspecType(this DBObject entity, Transaction ta, DinspecMappingFile dinspecMappings)
        {
            return dinspecMappings.GetMappingFor(entity.GetType())?.GetDinspecType(entity, ta);
        }

        /// <summary>
        /// Keeps the features and order of `to` and replaces each value that has the same FeatureId
        /// in `from`. Features present only in `from` are dropped. SingleOrDefault throws if `from`
        /// holds two values with the same FeatureId.
        /// </summary>
        public static DINSPECFeatureSet UpdateFeatureValues(this DINSPECFeatureSet to, DINSPECFeatureSet from)
        {
            var newFeatureValues = new List<DINSPECFeatureValueIdentification>();

            foreach (var toFeature in to.FeatureValues)
            {
                var matchedFeatureValue = from.FeatureValues.SingleOrDefault(value => value.FeatureId == toFeature.FeatureId);

                newFeatureValues.Add(matchedFeatureValue ?? toFeature);
            }

            return new DINSPECFeatureSet
            {
                ElementId = to.ElementId,
                FeatureSets = to.FeatureSets,
                FeatureValues = newFeatureValues.ToArray()
            };
        }
    }
}
