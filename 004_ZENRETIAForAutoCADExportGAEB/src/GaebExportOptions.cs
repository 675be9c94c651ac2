/*
 * Holds the settings for one export and raises change notifications so a bound view can follow
 * them. Only the Phase setter raises events. It re-announces the file dialog filter, which is
 * looked up from resources by phase name, and rewrites the output file's extension to match the
 * new phase. OutputFile and the links flag change without notification.
 */
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

namespace ZENRETIA.ForAutoCAD.Export.GAEB
{
    public class GaebExportOptions : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts at X81, so the initial filter resource key is GaebFilesFilter_X81.
        /// </summary>
        private GaebDataExchangePhase phase = GaebDataExchangePhase.X81;

        public GaebExportOptions()
        {
            GenerateDinspec91350Links = true;
        }

        public bool GenerateDinspec91350Links { get; set; }

        public GaebDataExchangePhase Phase
        {
            get => phase;
            set
            {
                // Assigning the current value returns early, so no events fire and the file
                // extension is left untouched.
                if (phase != value)
                {
                    phase = value;
                    NotifyPropertyChanged(nameof(Phase));
                    NotifyPropertyChanged(nameof(FileDialogFilter));
                    // The file extension follows the phase name, so switching to X82 turns
                    // "plan.X81" into "plan.X82"; an unset OutputFile stays unset.
                    if (OutputFile != null)
                    {
                        OutputFile = new FileInfo(Path.ChangeExtension(OutputFile.FullName, value.ToString()));
                    }
                    // Raised even when OutputFile is null and therefore unchanged.
                    NotifyPropertyChanged(nameof(OutputFile));
                }
            }
        }

        public FileInfo OutputFile { get; set; }

        /// <summary>
        /// Builds the resource key from the enum name, for example GaebFilesFilter_X82, and returns
        /// whatever the resource manager holds for that key.
        /// </summary>
        public string FileDialogFilter => Properties.Resources.ResourceManager.GetString($"GaebFilesFilter_{Phase}");

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "") =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
