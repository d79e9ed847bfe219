/*
 * Presentation plus the file dialog extension, the filter text and its output folder.
 */
namespace HyperSlide.Core.Models
{
    public class FilePresentation : Presentation
    {
        public string DefaultExtension { get; set; }
        public string FileFilter { get; set; }
        public string FolderLocation { get; set; }
    }
}
