/*
 * Loads and saves the type mappings as XML through one shared XmlSerializer. Read uses the user
 * file when it exists and otherwise falls back to the default one. Save writes the user file, so
 * edits override the shipped mappings without changing them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using ZENRETIA.ForAutoCAD.Mappings.Quantity.Properties;

namespace ZENRETIA.ForAutoCAD.Mappings.Quantity
{
   public class QuantityMappingFile
   {
      private static Lazy<FileInfo> defaultMappingFile = new Lazy<FileInfo>(() =>
         {
            FileInfo fi = new FileInfo(typeof(QuantityMappingFile).Assembly.Location);
            // For an assembly in App\bin this gives App\Resources\Quantity Mapping.xml with the
            // default setting. The path is computed once, on first use.
            return new FileInfo(Path.Combine(fi.Directory.Parent.FullName, "Resources", Settings.Default.MappingFileName));
         });

      public static FileInfo DefaultMappingFile { get { return defaultMappingFile.Value; } }

      /// <summary>
      /// ChangeExtension swaps the extension, so Quantity Mapping.xml becomes Quantity
      /// Mapping.user.xml in the same folder.
      /// </summary>
      public static FileInfo UserMappingFile { get { return new FileInfo(Path.ChangeExtension(DefaultMappingFile.FullName, ".user" + DefaultMappingFile.Extension)); } }

      public List<TypeMapping> TypeMappings { get; set; }

      public QuantityMappingFile()
      {
         TypeMappings = new List<TypeMapping>();
      }

      public QuantityMappingFile(IEnumerable<TypeMapping> typeMappings) : this()
      {
         TypeMappings = new List<TypeMapping>(typeMappings);
      }

      private static XmlSerializer MappingFileSerializer { get; } = new XmlSerializer(typeof(QuantityMappingFile));

      public static QuantityMappingFile Read()
      {
         if(UserMappingFile.Exists)
            return Read(UserMappingFile);
         return Read(DefaultMappingFile);
      }

      public static QuantityMappingFile Read(FileInfo mappingfile)
      {
         try
         {
            using (XmlReader xr = XmlReader.Create(mappingfile.FullName))
            {
               return (QuantityMappingFile)MappingFileSerializer.Deserialize(xr);
            }
         }
         catch(Exception)
         {
            return new QuantityMappingFile();
         }
      }

      public void Save()
      {
         Save(UserMappingFile);
      }

      public void Save(FileInfo mappingfile)
      {
         // The folder is created first because XmlWriter.Create cannot create missing directories.
         if(!mappingfile.Directory.Exists)
            mappingfile.Directory.Create();
         string fileName = mappingfile.FullName;
         XmlWriterSettings settings = new XmlWriterSettings();
         settings.Indent = true;
         settings.NewLineOnAttributes = true;
         settings.IndentChars = "\t";
         using (XmlWriter xw = XmlWriter.Create(fileName, settings))
         {
            MappingFileSerializer.Serialize(xw, this);
         }
      }
   }
}
