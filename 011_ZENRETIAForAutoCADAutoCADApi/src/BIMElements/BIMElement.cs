/*
 * Wraps a drawing object as a priced BIM element. It reads a display name and DIN SPEC type from
 * the drawing and fetches information for its BIM key from the service. It then builds work items
 * whose quantities come from measuring the object through a quantity mapping file. Corridor
 * objects also get one sub-element per point and shape code, each with its own key. Keys live in
 * the object's XData: an empty-string entry holds the element's key and each code holds its
 * sub-element's key. Changing a key rewrites that XData, recomputes pricing and raises change
 * notifications for the derived price properties.
 */
using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using ZENRETIA.ForAutoCAD.Mappings.DinSpec;
using ZENRETIA.ForAutoCAD.Mappings.Quantity;
using ZENRETIA.ForAutoCAD.WebApi;
using ZENRETIA.ForAutoCAD.WebApi.BIMServiceReference;
using System.Reflection;

namespace ZENRETIA.ForAutoCAD.AutoCADApi.BIMElements
{
    public class BIMElement : AbstractBIMElement, IBIMElementPricing
    {
        /// <summary>
        /// Quantities already measured, keyed by unit string; entries are only added, so each unit
        /// is measured once for the life of this object.
        /// </summary>
        private readonly Dictionary<string, Quantity> calculatedQuantities = [];

        /// <summary>
        /// Element quantity plus work items from the last pricing pass; it stays at its default
        /// when the constructor gets no quantity mappings and no key update has run.
        /// </summary>
        private (Quantity Quantity, IEnumerable<BIMElementWorkItem>? WorkItems) _detailPricing;

        public string ShortDescription => Information.ShortDescription;

        public ObjectId ObjectId { get; }

        public override Pricing ElementPrice => WorkItems.Sum(workItem => workItem.ElementPrice);

        public override Quantity Quantity => _detailPricing.Quantity;

        public IEnumerable<BimSubElement> SubElements { get; }

        /// <summary>
        /// A work item in the element's own unit adds its unit price, while one in any other unit
        /// adds its whole element price. For example, an item at 5 per metre plus an item in
        /// another unit costing 20 in total gives 25 per metre.
        /// </summary>
        public override Pricing UnitPrice => WorkItems.Sum(workItem =>  workItem.Quantity.Unit == Quantity.Unit ? workItem.UnitPrice : workItem.ElementPrice);

        /// <summary>
        /// Empty when there is no detail pricing, so the price sums run over no items.
        /// </summary>
        public IEnumerable<BIMElementWorkItem> WorkItems => _detailPricing.WorkItems ?? Enumerable.Empty<BIMElementWorkItem>();

        public bool IsSelected { get; set; }

        public BIMElement(ObjectId objectId, string bimKey, ZENRETIAService zenretiaService, 
            BIMInformation information, DinspecMappingFile? dinspecMappings = null, QuantityMappingFile? quantityMappings = null,
            IEnumerable<BimSubElement>? subElements = null)
            : base(zenretiaService)
        {
            ObjectId = objectId;
            BIMKey = bimKey;

            // Get the element name and DIN SPEC type as transaction, as BIMElements can be created in threads where no transaction is running, so the element would not be open
            (Name, DinspecType) = TransactionHelper.Wrap(ta =>
            {
                using var element = ta.GetObject(objectId, OpenMode.ForRead);
                // Mappings are read from file when the caller passes none; only the first tuple
                // item, the type, is kept.
                var dinspecType = DINSPECFeatures.GetDinspecType(element, ta, dinspecMappings ?? DinspecMappingFile.Read(false))?.Item1;

                // Reflection lookup of the property the object id names as its name property; null
                // when the runtime type lacks it.
                var nameProperty = element.GetType().GetProperty(objectId.GetNameProperty());

                return nameProperty != null ? ((string, string?))(nameProperty.GetValue(element), dinspecType) // use the Name property of the element if it exists (mostly in AECC elements)
                    : element is Entity entity ? (entity.Layer, dinspecType)                                   // otherwise, the layer name is used (all CAD elements)
                    : (objectId.ToString(), dinspecType);
            }, true, false, false);
            Information = information;
            // Without mappings no quantities are measured here; pricing is first computed when
            // UpdateBimKeyAsync runs.
            if (quantityMappings != null)
                _detailPricing = GetDetailPricing(information.DetailPricing, quantityMappings);
            SubElements = subElements ?? Enumerable.Empty<BimSubElement>();

            // Any sub-element key change rewrites the whole key set to XData, keeping the drawing
            // in step with the sub-elements.
            foreach(var subElement in SubElements)
                subElement.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == nameof(BIMKey))
                        StoreBimKeys();
                };
        }

        /// <summary>
        /// Keys come from the object's XData unless given; the empty-string entry is the element's
        /// own key.
        /// </summary>
        public static async Task<BIMElement> CreateAsync(ObjectId objectId, ZENRETIAService zenretiaService, BIMKeyDictionary? bimKeys = null,
            DinspecMappingFile? dinspecMappings = null, QuantityMappingFile? quantityMappings = null)
        {
            bimKeys ??= XDataHelper.GetBIMKeys(objectId);
            var bimKey = bimKeys[string.Empty];

            var information = await BIMInformation.CreateAsync(zenretiaService, bimKey);
            // Only corridors get sub-elements: one per point code, then per shape code, each
            // looked up in the same key set and created concurrently.
            if (objectId.ObjectClass.Name == "AeccDbCorridor")
            {
                var subElements = await Task.WhenAll(
                    objectId.GetValue<string[]>("GetPointCodes()").Concat(objectId.GetValue<string[]>("GetShapeCodes()")).Select(code =>
                        BimSubElement.CreateAsync(zenretiaService, code, bimKeys[code])));

                return new BIMElement(objectId, bimKey, zenretiaService, information, dinspecMappings, quantityMappings, subElements);
            }
            else
            {
                return new BIMElement(objectId, bimKey, zenretiaService, information, dinspecMappings, quantityMappings);
            }
        }

        public static async Task<IEnumerable<BIMElement>> CreateManyAsync(IEnumerable<ObjectId> entityIds, ZENRETIAService zenretiaService)
        {
            // Null ids are skipped and the rest are created concurrently; results keep input order
            // because Task.WhenAll returns them in task order.
            return await Task.WhenAll(entityIds.Where(id => !id.IsNull)
                .Select(id => CreateAsync(id, zenretiaService)));
        }

        private (Quantity Quantity, List<BIMElementWorkItem>? WorkItems) GetDetailPricing(BIMElementDetailPricing? detailPricing, QuantityMappingFile quantityMappings)
        {
            // Without detail pricing the element has no quantity and no work items.
            if (detailPricing == null)
                return (Quantity.Null, null);

            return TransactionHelper.Wrap(ta =>
            {
                using var element = ta.GetObject(ObjectId, OpenMode.ForRead);
                var elementQuantity = GetQuantity(element, quantityMappings, detailPricing.QuantityUnit, ta);

                var workItems = detailPricing.WorkItems.Select(workItem =>
                {
                    // Work items in the detail pricing's unit share the measured element quantity;
                    // others keep the quantity and unit supplied with the work item.
                    var workItemQuantity = workItem.QuantityUnit == detailPricing.QuantityUnit ? elementQuantity : new Quantity(workItem.Quantity, workItem.QuantityUnit);
                    return new BIMElementWorkItem(this, workItem, workItemQuantity);
                }).ToList();

                return (elementQuantity, workItems);
            }, true, false, false);
        }

        private Quantity GetQuantity(DBObject element, QuantityMappingFile mappingFile, string quantityUnit, Transaction? ta)
        {
            // A cached value wins, so a later call reuses the first measurement for the same unit.
            if (calculatedQuantities.TryGetValue(quantityUnit, out var quantity))
                return quantity;

            // The unit St always counts as 1 without reading the element.
            if (quantityUnit == "St")
            {
                quantity = new Quantity(1, quantityUnit);
                calculatedQuantities.Add(quantityUnit, quantity);
                return quantity;
            }

            // The mapping file gives an expression for this element type and the unit's type; it
            // is evaluated on the element and the raw value is converted into the requested unit.
            var quantityExpression = element.GetType().GetQuantityExpression(mappingFile, UnitHandling.GetUnitType(quantityUnit));
            if (!string.IsNullOrEmpty(quantityExpression))
            {
                var baseValue = element.GetValue<double>(quantityExpression, ta);
                quantity = new Quantity(UnitHandling.Convert(baseValue, quantityUnit), quantityUnit);
                calculatedQuantities.Add(quantityUnit, quantity);
                return quantity;
            }

            // No mapping means no quantity; this result is not cached, so the lookup repeats on
            // the next call.
            return Quantity.Null;
        }

        public void StoreBimKeys()
        {
            // An empty-string entry for the element plus a name/key pair for each sub-element;
            // Union drops identical pairs.
            XDataHelper.SetBIMKeys(ObjectId, new BIMKeyDictionary(
                new[] { (string.Empty, BIMKey) }.Union(SubElements.Select(subElement => (subElement.Name, subElement.BIMKey)))));
        }

        public async Task UpdateBimKeysAsync(BIMKeyDictionary bimKeys, bool updateDinspecFeatures = false)
        {
            // The element is updated first, then each sub-element in turn, each using the entry
            // under its own name.
            await UpdateBimKeyAsync(bimKeys[string.Empty], updateDinspecFeatures);
            foreach (var subElement in SubElements)
                await subElement.UpdateBimKeyAsync(bimKeys[subElement.Name], updateDinspecFeatures);
        }

        public override async Task UpdateBimKeyAsync(string bimKey, bool updateDinspecFeatures = false)
        {
            // With DIN SPEC updating on, a nonempty key and a feature set on the object, the
            // service's features for the key are overlaid with the object's values and sent back.
            // The key the service returns then replaces the given one.
            if(updateDinspecFeatures && !string.IsNullOrEmpty(bimKey) && DINSPECFeatures.HasDINSPECFeatureSet(ObjectId, out var entityFeatures))
            {
                var featureSet = DINSPECFeatures.UpdateFeatureValues(await _zenretiaService.GetDINSPECFeaturesAsync(bimKey), entityFeatures);
                var newBimKey = await _zenretiaService.SetDINSPECFeaturesAsync(featureSet, bimKey);
                await base.UpdateBimKeyAsync(newBimKey);
            }
            else
            {
                await base.UpdateBimKeyAsync(bimKey);
            }

            // XData and pricing follow the key change whichever branch ran.
            StoreBimKeys();
            UpdateDetailPricing(Information.DetailPricing);
        }

        private void UpdateDetailPricing(BIMElementDetailPricing? detailPricing, QuantityMappingFile? quantityMappings = null)
        {
            // Mappings are read from file when none are passed, as in the call from
            // UpdateBimKeyAsync.
            quantityMappings ??= QuantityMappingFile.Read();

            _detailPricing = GetDetailPricing(detailPricing, quantityMappings);
            // Views bound to the four derived properties are told to refresh, since none of them
            // is stored.
            NotifyPropertyChanged(nameof(Quantity));
            NotifyPropertyChanged(nameof(WorkItems));
            NotifyPropertyChanged(nameof(ElementPrice));
            NotifyPropertyChanged(nameof(UnitPrice));
        }

        public override string ToString() => $"{Name} ({ElementPrice})";
    }
}
