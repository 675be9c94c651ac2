/*
 * Packs a GAEB file and an IFC file into one zip container with the "mmc" extension, together with
 * two generated XML files. Links.xml pairs each GAEB id with the IFC GUID of the same AutoCAD
 * object, and MultiModel.xml names both models, their files and the link model. The caller sets
 * the three FileInfo fields and both mappings, then calls Export. Export reads the GAEB version
 * from the file extension, builds the links and writes the archive, which removes the two source
 * files.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using ZENRETIA.ForAutoCAD.AutoCADApi;
using ZENRETIA.ForAutoCAD.Export.GAEB;
using ZENRETIA.ForAutoCAD.Export.LV.LinkSchema;
using ZENRETIA.ForAutoCAD.Export.LV.MMCSchema;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using NLog;
using NLog.Targets;

namespace ZENRETIA.ForAutoCAD.Export.LV
{
    public class LVExportService
    {
        public const string MMCFileExtension = "mmc";
        public const string LoggerFileExtnesion = "lvlog";

        /// <summary>
        /// MmcFileInfo, GaebFileInfo and IfcFileInfo must be set before Export; the last two name
        /// files that already exist.
        /// </summary>
        public FileInfo MmcFileInfo;
        public FileInfo GaebFileInfo;
        public FileInfo IfcFileInfo;

        private const string _mmDomain = "http://www.DINSPEC91350.de/BIM-LV-Container";

        private string _gaebVersion;

        private const string _gaebModelNumber = "M1";
        private const string _gaebModelType = "Bill of Quantities";
        private const string _gaebFromatType = "GAEB-DA-XML";
        // The version 004 writes the file in.
        private const string _gaebFormatVersion = GaebExportService.GaebVersion;

        private const string _ifcModelNumber = "M2";
        private const string _ifcModelType = "Building Model";
        private const string _ifcFromatType = "IFC";
        private const string _ifcFormatVersion = "IFC4X1";
        /// <summary>
        /// Starts empty and is extended by CreateLinks.
        /// </summary>
        public IEnumerable<LinkElement> Links { get; set; }
        public IDictionary<ObjectId, string> IfcMappings { get; set; }
        /// <summary>
        /// Not set by the constructor, so it must be assigned before Export.
        /// </summary>
        public ILookup<ObjectId, string> GaebMappings { get; set; }

        #region Write Functions:
        private void WriteLinkFile(StreamWriter writer)
        {
            var xmlLinkModel = new LinkSchema.LinkModel_Type
            {
                formatVersion = LinkSchema.LinkModel_TypeFormatVersion.Item200
            };

            xmlLinkModel.AppendLinks(Links);

            // The link model is serialised straight into the zip entry's stream.
            xmlLinkModel.GetSerialiser().Serialize(writer, xmlLinkModel);
        }

        private void WriteMetaDataFile(StreamWriter writer)
        {
            var xmlMultiModel = new MultiModel_Type
            {
                mmDomain = _mmDomain,
                uuid = Guid.NewGuid().ToString(),
                formatVersion = MultiModel_TypeFormatVersion.Item200,
                MetaData = new Meta_Type[]
                {
                    new Meta_Type(){key = "ContainerType", value = _gaebVersion}
                },
                ApplicationModels = new ApplicationModel_Type[]
                {
                    GetApplicationModelGaeb(),
                    GetApplicationModelIfc()
                },
                LinkModels = new MMCSchema.LinkModel_Type[]
                {
                    GetLinkModel()
                }
            };

            xmlMultiModel.GetSerialiser().Serialize(writer, xmlMultiModel);
        }

        /// <summary>
        /// The data location is the GAEB file's bare name, which is the entry name AddFileToZip
        /// gives it inside the archive.
        /// </summary>
        private ApplicationModel_Type GetApplicationModelGaeb()
        {
            return new ApplicationModel_Type
            {
                id = _gaebModelNumber,
                modelType = _gaebModelType,
                ModelData = new ModelData_Type[]
                {
                    new ModelData_Type()
                    {
                        id = $"{_gaebModelNumber}_MD",
                        formatType = _gaebFromatType,
                        formatVersion = _gaebFormatVersion,
                        MetaData = new Meta_Type[]
                        {
                            new Meta_Type(){key = "DP", value = _gaebVersion},
                            new Meta_Type(){key = "fileFormat", value = $".X{_gaebVersion}"},
                            new Meta_Type(){key = "linkedElement", value = "QtySplit"},
                            new Meta_Type(){key = "linkedElementIdType", value = "QtySplit"}
                        },
                        DataRessource = new DataRessource_Type[]
                        {
                            new DataRessource_Type()
                            {
                                id = $"{_gaebModelNumber}_DR",
                                location = GaebFileInfo.Name
                            }
                        }
                    }
                }
            };
        }

        /// <summary>
        /// As with the GAEB model, the location is the IFC file's bare name, matching its zip
        /// entry.
        /// </summary>
        private ApplicationModel_Type GetApplicationModelIfc()
        {
            return new ApplicationModel_Type
            {
                id = _ifcModelNumber,
                modelType = _ifcModelType,
                ModelData = new ModelData_Type[]
                {
                    new ModelData_Type()
                    {
                        id = $"{_ifcModelNumber}_MD",
                        formatType = _ifcFromatType,
                        formatVersion = _ifcFormatVersion,
                        MetaData = new Meta_Type[]
                        {
                            new Meta_Type(){key = "fileFormat", value = ".ifc"},
                        },
                        DataRessource = new DataRessource_Type[]
                        {
                            new DataRessource_Type()
                            {
                                id = $"{_ifcModelNumber}_DR",
                                location = IfcFileInfo.Name
                            }
                        }
                    }
                }
            };
        }

        private MMCSchema.LinkModel_Type GetLinkModel()
        {
            return new MMCSchema.LinkModel_Type
            {
                location = "Links.xml",
                LinkedModel = new string[]
                {
                    _gaebModelNumber,
                    _ifcModelNumber
                }
            };
        }
        #endregion

        /// <summary>
        /// Produces one link per GAEB id: an object with two GAEB ids gives two links that share
        /// its IFC GUID.
        /// </summary>
        private void CreateLinks()
        {
            foreach (var grouping in GaebMappings)
            {
                foreach (var gaebId in grouping)
                {
                    // The indexer throws KeyNotFoundException if an object has GAEB ids but no IFC
                    // GUID. Enumerable.Append returns a new sequence each time, which is why the
                    // result is assigned back to Links.
                    Links = Links.Append(new LinkElement(grouping.Key, IfcMappings[grouping.Key], gaebId));
                }
            }
        }

        public LVExportService(Document acadDocument)
        {
            Links = Enumerable.Empty<LinkElement>();
            IfcMappings = new Dictionary<ObjectId, string>();
        }

        public void Export()
        {
            // The extension includes the dot, so ".X81" minus its first two characters gives "81".
            _gaebVersion = GaebFileInfo.Extension.Substring(2);

            // Links must exist before Write, and Write relies on the _gaebVersion set just above.
            CreateLinks();
            Write();
        }

        public void Write()
        {
            // FileMode.CreateNew throws if the mmc file already exists, which is why the file-name
            // prompts delete an existing file first.
            using (var fileStream = new FileStream(MmcFileInfo.FullName, FileMode.CreateNew))
            {
                using (ZipArchive archive = new ZipArchive(fileStream, ZipArchiveMode.Update))
                {
                    // The two XML entries are written first, each through its own writer that is
                    // closed before the next entry is opened.
                    ZipArchiveEntry linkEntry = archive.CreateEntry("Links.xml");
                    using (StreamWriter sw = new StreamWriter(linkEntry.Open()))
                    {
                        WriteLinkFile(sw);
                    }
                    ZipArchiveEntry metaDataEntry = archive.CreateEntry("MultiModel.xml");
                    using (StreamWriter sw = new StreamWriter(metaDataEntry.Open()))
                    {
                        WriteMetaDataFile(sw);
                    }

                    archive.AddFileToZip(IfcFileInfo);

                    archive.AddFileToZip(GaebFileInfo);

                    // The temporary source files are deleted after their zip entries have been
                    // created.
                    IfcFileInfo.Delete();

                    GaebFileInfo.Delete();
                }
            }
        }
    }
}
