/*
 * Loads and saves a list of type mappings as XML, preferring a per-user file and falling back to a
 * default file in a Resources folder beside the assembly's parent directory. A read can optionally
 * create a sibling ".lock" file holding the current user name. The returned instance keeps that
 * lock file and deletes it in Dispose, so a locked read should be paired with Dispose. The
 * parameterless Save writes to the user file.
 */
using Autodesk.AutoCAD.DatabaseServices;
using ZENRETIA.ForAutoCAD.Mappings.DinSpec.TypeMappings;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using ZENRETIA.ForAutoCAD.Mappings.DinSpec.Properties;

namespace ZENRETIA.ForAutoCAD.Mappings.DinSpec
{
	public class DinspecMappingFile : IDisposable
	{
		#region Static Mapping Files
		/// <summary>
		/// Resolved once. For an assembly in X\bin the result is X\Resources\ plus the configured
		/// file name.
		/// </summary>
		private static Lazy<FileInfo> defaultMappingFile = new Lazy<FileInfo>(() =>
		{
			var assemblyFile = new FileInfo(typeof(DinspecMappingFile).Assembly.Location);
			var assemblyDir = new DirectoryInfo(Path.Combine(assemblyFile.Directory.Parent.FullName, "Resources"));
			return new FileInfo(Path.Combine(assemblyDir.FullName, Settings.Default.MappingFileName));
		});
		public static FileInfo DefaultMappingFile => defaultMappingFile.Value;

		/// <summary>
		/// A fresh FileInfo is built on each access, so a changed setting takes effect immediately.
		/// </summary>
		public static FileInfo UserMappingFile => new FileInfo(Settings.Default.UserMappingFilePath);

		#endregion

		#region Properties

		/// <summary>
		/// Runtime-only state; excluded so the lock path never ends up in the XML.
		/// </summary>
		[XmlIgnore]
		public FileInfo FileLock { get; private set; }

		public List<TypeMapping> TypeMappings { get; set; }

		#endregion

		#region Constructors

		static DinspecMappingFile() { }
		public DinspecMappingFile()
		{
			TypeMappings = new List<TypeMapping>();
		}

		public DinspecMappingFile(IEnumerable<TypeMapping> typeMappings)
		{
			TypeMappings = new List<TypeMapping>(typeMappings);
		}

		#endregion

		#region Reading & Writing

		/// <summary>
		/// One serializer is shared by every read and write.
		/// </summary>
		private static XmlSerializer MappingFileSerializer { get; } = new XmlSerializer(typeof(DinspecMappingFile));


		/// <summary>
		/// Write a .Lock file to inform other Users that the mappingfile is used by someone else.
		/// </summary>
		/// <param name="fileToLock"></param>
		/// <returns>FileInfo to Lock</returns>
		/// <exception cref="IOException"></exception>
		private static FileInfo LockFile(FileInfo fileToLock)
		{
			var lf = new FileInfo(fileToLock.FullName + ".lock");
			var user = Environment.UserName;
			// An existing lock by the same user is reused, so the same user can read with a lock
			// more than once; a lock held by anyone else raises IOException.
			if (lf.Exists)
			{
				var lockedBy = File.ReadAllText(lf.FullName);
				if (lockedBy != user)
					throw new IOException($"Mappingfile is already in use by {lockedBy}.");
				else
					return lf;
			}
			File.WriteAllText(lf.FullName, user);
			return lf;
		}

		public static DinspecMappingFile Read(bool lockFile = false)
		{
			// The lock flag applies only to the user file; the default file is always read without
			// a lock.
			if (UserMappingFile.Exists)
				return Read(UserMappingFile, lockFile);
			else
				return Read(DefaultMappingFile);
		}

		public static DinspecMappingFile Read(FileInfo mappingfile, bool lockFile = false)
		{
			try
			{
				// The lock is taken before parsing, so a conflict surfaces as IOException before
				// any XML is read.
				var lf = lockFile ? LockFile(mappingfile) : null;
				using var reader = XmlReader.Create(mappingfile.FullName);
				var dmf = (DinspecMappingFile)MappingFileSerializer.Deserialize(reader);
				dmf.FileLock = lf;
				return dmf;
			}
			catch (IOException)
			{
				// IO failures propagate, including lock conflicts and a missing file.
				throw;
			}
			catch (Exception)
			{
				// Any other failure, such as malformed XML, yields an empty mapping set with no
				// lock recorded.
				return new DinspecMappingFile();
			}
		}

		public void Save()
		{
			Save(UserMappingFile);
		}

		public void Save(FileInfo mappingfile)
		{
			if (!mappingfile.Directory.Exists)
				mappingfile.Directory.Create();

			var fullPath = mappingfile.FullName;
			// Output is tab-indented, with each attribute on its own line.
			var writerSettings = new XmlWriterSettings()
			{
				Indent = true,
				NewLineOnAttributes = true,
				IndentChars = "\t"
			};
			using var writer = XmlWriter.Create(fullPath, writerSettings);
			MappingFileSerializer.Serialize(writer, this);
		}

		public void Dispose()
		{
			// Does nothing unless this instance was read with a lock.
			FileLock?.Delete();
		}

		#endregion
	}
}
