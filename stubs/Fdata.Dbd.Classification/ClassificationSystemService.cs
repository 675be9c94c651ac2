// Stand-in for Fdata.Dbd.Classification.ClassificationSystemService: the caption of a code in a
// classification system, from the data file Classification.csv beside the assembly (system;code;caption).
namespace Fdata.Dbd.Classification
{
    public class ClassificationSystemService
    {
        private static readonly Lazy<Dictionary<(ClassificationSystem, string), string>> captions = new Lazy<Dictionary<(ClassificationSystem, string), string>>(() =>
            File.ReadLines(Path.Combine(Path.GetDirectoryName(typeof(ClassificationSystemService).Assembly.Location), "Classification.csv"))
                .Skip(1)
                .Select(line => line.Split(';', 3))
                .Where(f => f.Length == 3)
                .ToDictionary(f => (Enum.Parse<ClassificationSystem>(f[0]), f[1]), f => f[2]));

        /// <summary>The caption of the code, or null where the system has no such code.</summary>
        public string GetCaption(string code, ClassificationSystem system) =>
            code != null && captions.Value.TryGetValue((system, code), out var caption) ? caption : null;
    }
}
