/*
 * Builds a GAEB XML document from the costs of an AutoCAD drawing and saves it to the file named
 * in the options. Export first sets the per-run state (options, drawing, namespace, result), then
 * appends GAEBInfo, PrjInfo and Award in that order. Award builds BoQInfo with its catalog list,
 * then BoQBody, which fetches costs, groups them into categories and writes one item per
 * aggregated work item. Every element name goes through GetName, so the namespace chosen from the
 * phase must be set before any element is created. Exceptions raised while building or saving are
 * caught into the result rather than thrown.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using ZENRETIA.ForAutoCAD.AutoCADApi;
using ZENRETIA.ForAutoCAD.WebApi;
using ZENRETIA.ForAutoCAD.WebApi.BIMServiceReference;
using Fdata.Dbd.Classification;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace ZENRETIA.ForAutoCAD.Export.GAEB
{
    /// <summary>
    /// Service class to export GAEB XML file for a given drawing.
    /// </summary>
    public class GaebExportService
    {
        /// <summary>
        /// Written into GAEBInfo; the namespace URIs chosen in Export end in the same version.
        /// </summary>
        public const string GaebVersion = "3.2";
        public const string GaebVersionDate = "2013-10";
        /// <summary>
        /// Catalogs are declared in BoQInfo in this order, and the two fields below pick entries by
        /// index. Reordering the array therefore changes which catalog items reference and which
        /// one the links option suppresses.
        /// </summary>
        private readonly static GaebCatalog[] _Catalogs = new[]
        {
            new GaebCatalog("idDIN276_2008_12", "cost group DIN 276-1 2008-12", "DIN276_1_2008-12"),
            new GaebCatalog("DINSPEC91350_QtyLink", "miscellaneous", "DINSPEC91350_QtyLink"),
            new GaebCatalog("idElementName", "miscellaneous", "ElementName"),
            new GaebCatalog("idSubElementName", "miscellaneous", "SubElementName")
        };

        private readonly static GaebCatalog _Din276Catalog = _Catalogs[0];
        private readonly static GaebCatalog _Dinspec91350Catalog = _Catalogs[1];

        /// <summary>
        /// These fields are overwritten at the start of each Export call and read by the Add
        /// methods; GetName prefixes every element with the namespace.
        /// </summary>
        private XNamespace _gaebNamespace;
        private string _projectName;
        private GaebExportOptions _gaebExportOptions;
        private Document _dwg;
        private GaebExportResult _exportResult;
        private readonly ClassificationSystemService _classificationSystemService;
        private readonly CostsService _costsService;

        /// <summary>
        /// Constructor
        /// </summary>
        public GaebExportService(CostsService costsService)
        {
            _classificationSystemService = new ClassificationSystemService();
            _costsService = costsService;
        }

        /// <summary>
        /// Addd general GAEB info to Xml document
        /// </summary>
        private void AddGaebInfo(XDocument gaebXmlDoc)
        {
            var gaebInfoElement = new XElement(GetName("GAEBInfo"));
            gaebXmlDoc.Root.Add(gaebInfoElement);

            gaebInfoElement.Add(new XElement(GetName("Version"), GaebVersion));
            gaebInfoElement.Add(new XElement(GetName("VersDate"), GaebVersionDate));
            // Date and time come from the local clock in two separate calls.
            gaebInfoElement.Add(new XElement(GetName("Date"), DateTime.Today.ToString("yyyy-MM-dd")));
            gaebInfoElement.Add(new XElement(GetName("Time"), DateTime.Now.ToString("HH:mm:ss")));
            gaebInfoElement.Add(new XElement(GetName("ProgSystem"), "Autodesk GAEB Xml Exporter"));
            gaebInfoElement.Add(new XElement(GetName("ProgName"), "ZENRETIA for AutoCAD"));
        }

        /// <summary>
        /// Add project info to Xml document
        /// </summary>
        private void AddProjectInfo(XDocument gaebXmlDoc)
        {
            var projectInfoElement = new XElement(GetName("PrjInfo"));
            gaebXmlDoc.Root.Add(projectInfoElement);

            projectInfoElement.Add(new XElement(GetName("NamePrj"), _projectName));
            // Currency is fixed to EUR here and again in AwardInfo.
            projectInfoElement.Add(new XElement(GetName("Cur"), "EUR"));
        }

        /// <summary>
        /// Add award phase to Xml document
        /// </summary>
        private void AddAward(XDocument gaebXmlDoc)
        {
            // Maps the phase to the DP code, so X82 gives "82"; a cast value outside the enum
            // throws.
            var dp = default(string);

            switch (_gaebExportOptions.Phase)
            {
                case GaebDataExchangePhase.X81:
                    dp = "81";
                    break;
                case GaebDataExchangePhase.X82:
                    dp = "82";
                    break;
                default:
                    throw new NotSupportedException($"Unsupported GAEB phase: {_gaebExportOptions.Phase}");
            }

            var awardElement = new XElement(GetName("Award"),
                new XElement(GetName("DP"), dp),
                new XElement(GetName("AwardInfo"),
                    new XElement(GetName("Cur"), "EUR")));

            gaebXmlDoc.Root.Add(awardElement);

            // The BoQ id comes from the hash of a fresh GUID, so it differs on every run.
            var boqElement = new XElement(GetName("BoQ"), new XAttribute("ID", CreateId()));
            awardElement.Add(boqElement);

            // BoQInfo is added before BoQBody so it precedes the body in the saved file.
            AddBoqInfo(boqElement);
            AddBoqBody(boqElement);
        }

        /// <summary>
        /// Add BOQ info to Xml document
        /// </summary>
        private void AddBoqInfo(XElement boqElement)
        {
            // Name is cut to its first 20 characters, so a 25-character drawing name keeps only
            // 20, while LblBoQ keeps the full name. Lots get two-digit and items four-digit
            // numbers. The five price component labels match UPComp1 to UPComp5 written in
            // AddItem.
            var boqInfoElement = new XElement(GetName("BoQInfo"),
                new XElement(GetName("Name"), _projectName.Length > 20 ? _projectName.Substring(0, 20) : _projectName),
                new XElement(GetName("LblBoQ"), _projectName),
                new XElement(GetName("OutlCompl"), "AllTxt"),
                new XElement(GetName("BoQBkdn"),
                    new XElement(GetName("Type"), "Lot"),
                    new XElement(GetName("Length"), 2),
                    new XElement(GetName("Num"), "Yes")),
                new XElement(GetName("BoQBkdn"),
                    new XElement(GetName("Type"), "Item"),
                    new XElement(GetName("Length"), 4),
                    new XElement(GetName("Num"), "Yes")),
                new XElement(GetName("NoUPComps"), "5"),
                new XElement(GetName("LblUPComp1"), new XAttribute("Type", "Wages"), "Löhne"),
                new XElement(GetName("LblUPComp2"), new XAttribute("Type", "Materials"), "Stoffe"),
                new XElement(GetName("LblUPComp3"), new XAttribute("Type", "Plant"), "Geräte"),
                new XElement(GetName("LblUPComp4"), new XAttribute("Type", "Miscellaneous"), "Sonstiges"),
                new XElement(GetName("LblUPComp5"), new XAttribute("Type", "Unknown"), "Nachunternehmer"),
                new XElement(GetName("LblTime"), "h"));

            boqElement.Add(boqInfoElement);

            // Every catalog is passed here; AddCatalog itself skips the DINSPEC91350 entry when
            // links are turned off.
            foreach (var gaebCatalog in _Catalogs)
            {
                AddCatalog(boqInfoElement, gaebCatalog);
            }
        }

        /// <summary>
        /// Add gaeb catalog to BOQ info element.
        /// </summary>
        private void AddCatalog(XElement boqInfoElement, GaebCatalog gaebCatalog)
        {
            // The comparison is by id, so only the DINSPEC91350 entry can be skipped.
            if (gaebCatalog.Id == _Dinspec91350Catalog.Id && !_gaebExportOptions.GenerateDinspec91350Links)
            {
                return;
            }

            boqInfoElement.Add(new XElement(GetName("Ctlg"),
                    new XElement(GetName("CtlgID"), gaebCatalog.Id),
                    new XElement(GetName("CtlgType"), gaebCatalog.Type),
                    new XElement(GetName("CtlgName"), gaebCatalog.Name)));
        }

        /// <summary>
        /// Get costs from project and add it as BOQ body element to Xml document
        /// </summary>
        private void AddBoqBody(XElement boqElement)
        {
            var bimElements = new List<AutoCADApi.BIMElements.BIMElement>();

            // The callback collects each element the costs service reports. The meter is disposed
            // only after the blocking wait below returns.
            using (var progress = new ProgressMeterCollection<AutoCADApi.BIMElements.BIMElement>(AutoCADApi.Properties.Resources.GetCostsFromZENRETIA,
                bimElement =>
                {
                    // The costs arrive from parallel tasks, so the list is filled under a lock.
                    lock (bimElements)
                        bimElements.Add(bimElement);
                }))
            {
                // Call async method
                System.Threading.Tasks.Task.Run(async () =>
                {
                    // Running on the thread pool and blocking with Wait keeps Export synchronous.
                    // A failed fetch surfaces as an AggregateException, which the catch in Export
                    // records.
                    await _costsService.GetCostsAsync(_dwg.Database, progress);
                }).Wait();
            }

            // Categories are ordered by work category, so the numbering below follows that order.
            var costsGroup =
                CostsService.GroupByStlb(bimElements).OrderBy(w => w.WorkCategory);

            var mainBoqBodyElement = new XElement(GetName("BoQBody"));
            boqElement.Add(mainBoqBodyElement);

            // Pre-increment numbers categories from 1.
            var categoryNum = 0;
            foreach (var category in costsGroup)
            {
                AddCategory(mainBoqBodyElement, category, ++categoryNum);
            }
        }

        /// <summary>
        /// Add costs group to BOQ body element
        /// </summary>
        private void AddCategory(XElement mainBoqBodyElement, WorkGroup category, int categoryNum)
        {
            var itemListElement = new XElement(GetName("Itemlist"));

            var categoryBoqBodyElement = new XElement(GetName("BoQBody"), itemListElement);

            // The category id derives from the group's hash code, and the label is the DIN 276
            // title looked up for the work category. Items go into their own nested BoQBody inside
            // the category.
            var boqCategryElement = new XElement(GetName("BoQCtgy"),
                new XAttribute("ID", CreateId(category.GetHashCode())),
                new XAttribute("RNoPart", categoryNum),
                new XElement(GetName("LblTx"),
                    new XElement(GetName("span"), _classificationSystemService.GetTitle(category.WorkCategory, ClassificationSystem.DIN_276))),
                categoryBoqBodyElement);

            mainBoqBodyElement.Add(boqCategryElement);

            // Item numbers restart at 1 within each category.
            var itemNum = 0;
            foreach (var workItem in category.WorkItemsAggregated)
            {
                AddItem(itemListElement, workItem, ++itemNum);
            }
        }

        /// <summary>
        /// Add item to item list element
        /// </summary>
        private void AddItem(XElement itemListElement, BIMElementWorkItem workItem, int itemNum)
        {
            // The item ID is also recorded for every source work item, so mappings point drawing
            // objects at this item. The source items are those of the category that were aggregated
            // into it (same DIN 276, description and unit price).
            var itemId = CreateId(workItem.GetHashCode());

            foreach (var originalWorkItem in workItem.Group.WorkItems.Where(w => w.DIN276 == workItem.DIN276
                && w.ShortDescription == workItem.ShortDescription && w.UnitPrice.Sum == workItem.UnitPrice.Sum))
            {
                _exportResult.GaebMappings.Add(
                    new KeyValuePair<ObjectId, string>(originalWorkItem.BIMElement.ObjectId, itemId));
            }

            var itemElement =
                new XElement(GetName("Item"), new XAttribute("ID", itemId), new XAttribute("RNoPart", itemNum));

            // Quantity is rounded to three places once and reused for both Qty and the total, so
            // 2.34567 becomes 2.346.
            var quantity = Math.Round(workItem.Quantity.Value, 3);

            itemElement.AddFirst(new XElement(GetName("Qty"), GetString(quantity, false)));
            itemElement.Add(new XElement(GetName("QU"), workItem.Quantity.Unit),
                new XElement(GetName("CtlgAssign"),
                    new XElement(GetName("CtlgID"), _Din276Catalog.Id),
                    new XElement(GetName("CtlgCode"), workItem.DIN276)));

            // X81 items carry only quantity, unit and catalog code. X82 also adds the unit price,
            // its five components, the total and the time value.
            switch (_gaebExportOptions.Phase)
            {
                case GaebDataExchangePhase.X81:
                    break;
                case GaebDataExchangePhase.X82:
                {
                    var pricing = new Pricing(workItem.Pricing.PriceParts);
                    itemElement.Add(new XElement(GetName("UP"), GetString(pricing.Sum, true)),
                        new XElement(GetName("UPComp1"), GetString(pricing.Wage, true)),
                        new XElement(GetName("UPComp2"), GetString(pricing.Material, true)),
                        new XElement(GetName("UPComp3"), GetString(pricing.Equipment, true)),
                        new XElement(GetName("UPComp4"), GetString(pricing.Other, true)),
                        new XElement(GetName("UPComp5"), GetString(0, true)),
                        new XElement(GetName("IT"), GetString(quantity * pricing.Sum, true)),
                        new XElement(GetName("TimeQu"), GetString(workItem.Pricing.TimeValue, 2)));

                    break;
                }
                default:
                    throw new NotSupportedException($"Unsupported GAEB phase: {_gaebExportOptions.Phase}");
            }

            itemListElement.Add(itemElement);
            // The description is appended after the pricing elements, so it follows them inside
            // Item.
            AddDescription(itemElement, workItem.Pricing, workItem.WorkCategory);
        }

        /// <summary>
        /// Add full description to item element
        /// </summary>
        private void AddDescription(XElement itemElement, BIMElementWorkItemBase workItem, string groupKey)
        {
            // Description is attached to the item first and filled afterwards. CompleteText is
            // added only after STLBBau, which fixes the element order.
            var descriptionElement = new XElement(GetName("Description"));
            var completeTextEleent = new XElement(GetName("CompleteText"));
            itemElement.Add(descriptionElement);

            // With an STLB group, the description gets a catalog reference and one STLBBauID per
            // property, and domain properties also carry their index and value id. Without a
            // group, only DetailTxt and the outline text are written.
            if (workItem.Group != null)
            {
                var group = workItem.Group;
                var stlbBaueElement =
                    new XElement(GetName("STLBBau"),
                        new XElement(GetName("STLBBauCtlg"), new XElement(GetName("CtlgName"), group.CatalogName),
                            new XElement(GetName("VersDate"), GetStlbVersion()),
                            new XElement(GetName("WCtg"), groupKey),
                            new XElement(GetName("Group"), group.GroupId)));

                descriptionElement.Add(stlbBaueElement);

                foreach (var prop in group.Properties)
                {
                    var stlbBauIdElement =
                        new XElement(GetName("STLBBauID"), new XElement(GetName("ArtChrIdent"), prop.Id));
                    stlbBaueElement.Add(stlbBauIdElement);

                    if (prop is STLBDomainProperty domainProp)
                    {
                        stlbBauIdElement.Add(new XElement(GetName("ArtChIdx"), prop.Idx),
                            new XElement(GetName("ChVIdent"), domainProp.ValueId.ToString()));
                    }
                }

                AddPropertiesText(completeTextEleent, group);
            }
            else
            {
                // Without a group this still writes an empty DetailTxt element.
                AddPropertiesText(completeTextEleent);
            }

            descriptionElement.Add(completeTextEleent);

            // The outline text uses the short caption and comes last in CompleteText, after
            // DetailTxt.
            completeTextEleent.Add(new XElement(GetName("OutlineText"),
                new XElement(GetName("OutlTxt"),
                    new XElement(GetName("TextOutlTxt"), new XElement(GetName("span"), workItem.CaptionShort)))));
        }

        /// <summary>
        /// The STLB version is a date. It changes every six months.
        /// </summary>
        /// <returns>STLB version date</returns>
        private string GetStlbVersion()
        {
            // In March the result is the previous year's October version, in July the current
            // year's April version, and in December the current year's October version.
            var month = DateTime.Today.Month;
            var year = DateTime.Today.Year;

            var versionMonth = month >= 5 && month <= 10 ? 4 : 10;
            var versionYear = (month >= 1 && month <= 4) ? year - 1 : year;

            return $"{versionYear}-{versionMonth:00}";
        }

        /// <summary>
        /// Add full text to item element
        /// </summary>
        private void AddPropertiesText(XElement completeTextElement, STLBGroup stlbGroup = null)
        {
            var detailTxtElement = new XElement(GetName("DetailTxt"));

            if (stlbGroup != null)
            {
                // One counter runs across both loops, so two numeric properties and one complement
                // property get MarkLbl 1, 2 and 3, with numeric properties always first.
                var currentMarkLabel = 0;

                foreach (var prop in stlbGroup.Properties.OfType<STLBNumericProperty>())
                {
                    // The numeric value appears twice, as a decimal attribute and as span text,
                    // each with three decimals.
                    detailTxtElement.Add(
                        new XElement(GetName("TextComplement"),
                            new XAttribute("MarkLbl", ++currentMarkLabel),
                            new XAttribute("Kind", "Owner"),
                            new XAttribute("ArtChrIdent", prop.Id),
                            new XElement(GetName("ComplCaption"), new XElement(GetName("span"), "Wert")),
                            new XElement(GetName("ComplBodyDec"),
                                new XAttribute("Value", GetString(prop.NumericValue, false))),
                            new XElement(GetName("ComplBody"),
                                new XElement(GetName("span"), GetString(prop.NumericValue, false))))
                    );
                }

                // Only the STLBSpan parts of the editable text become spans; other parts are
                // dropped.
                foreach (var prop in stlbGroup.Properties.OfType<STLBComplementProperty>())
                {
                    detailTxtElement.Add(
                        new XElement(GetName("TextComplement"),
                            new XAttribute("MarkLbl", ++currentMarkLabel),
                            new XAttribute("Kind", "Owner"),
                            new XAttribute("ArtChrIdent", prop.Id),
                            new XElement(GetName("ComplCaption"), new XElement(GetName("span"), "Wert")),
                            new XElement(GetName("ComplBody"),
                                prop.EditableText.OfType<STLBSpan>()
                                    .Select(t => new XElement(GetName("span"), t.Text)).ToArray())
                        )
                    );
                }
            }

            completeTextElement.Add(detailTxtElement);
        }

        /// <summary>
        /// Get Xml string with current gaeb namespace.
        /// </summary>
        private XName GetName(string name)
        {
            // XNamespace plus a string yields a qualified XName, so all elements share the phase
            // namespace.
            return _gaebNamespace + name;
        }

        /// <summary>
        /// Create an ID for gaeb file elements
        /// </summary>
        private string CreateId(int id)
        {
            // Negative hash codes give ids such as "ID_-123".
            return "ID_" + id;
        }

        /// <summary>
        /// Create an ID for gaeb file elements, based on a new GUID
        /// </summary>
        private string CreateId()
        {
            return CreateId(Guid.NewGuid().GetHashCode());
        }

        /// <summary>
        /// Get formatted number
        /// </summary>
        private string GetString(decimal value, bool isCurrencyValue = false)
        {
            // Currency values get two decimals and all others three, always with a dot and no
            // grouping, so 1234.5 gives 1234.50 or 1234.500.
            return isCurrencyValue ? value.ToString("F2", CultureInfo.InvariantCulture) : value.ToString("F3", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Get formatted number
        /// </summary>
        private string GetString(decimal value, int digits)
        {
            // With two digits, 1.5 gives 1.50.
            return value.ToString($"F{digits}", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Export costs and quantities for document
        /// </summary>
        public GaebExportResult Export(Document dwg, GaebExportOptions gaebExportOptions)
        {
            // Null arguments throw instead of being reported in the result.
            _gaebExportOptions =
                gaebExportOptions ?? throw new ArgumentNullException(nameof(gaebExportOptions));
            _dwg = dwg ?? throw new ArgumentNullException(nameof(dwg));

            // A fresh result is created per call, and the mappings list must exist before AddItem
            // appends to it.
            _exportResult = new GaebExportResult { GaebMappings = new List<KeyValuePair<ObjectId, string>>() };

            // The namespace must be chosen before the first GetName call; an unknown phase throws
            // here, outside the try.
            switch (_gaebExportOptions.Phase)
            {
                case GaebDataExchangePhase.X81:
                    _gaebNamespace = "http://www.gaeb.de/GAEB_DA_XML/DA81/3.2";
                    break;
                case GaebDataExchangePhase.X82:
                    _gaebNamespace = "http://www.gaeb.de/GAEB_DA_XML/DA82/3.2";
                    break;
                default:
                    throw new NotSupportedException($"Unsupported GAEB phase: {_gaebExportOptions.Phase}");
            }

            try
            {
                // The drawing name becomes the project name used in PrjInfo and BoQInfo.
                _projectName = dwg.Name;

                var gaebXmlDoc = new XDocument(new XElement(GetName("GAEB")));
                AddGaebInfo(gaebXmlDoc);
                AddProjectInfo(gaebXmlDoc);
                AddAward(gaebXmlDoc);

                // A null OutputFile throws inside the try and is reported as a failed result.
                // ExportedFile is set only after a successful save.
                gaebXmlDoc.Save(_gaebExportOptions.OutputFile.FullName);
                _exportResult.ExportSuccessful = true;
                _exportResult.ExportedFile = _gaebExportOptions.OutputFile;
            }
            catch (Exception ex)
            {
                // Mappings added before the failure stay in the returned result.
                _exportResult.ExportSuccessful = false;
                _exportResult.Exception = ex;
            }

            return _exportResult;
        }
    }
}
