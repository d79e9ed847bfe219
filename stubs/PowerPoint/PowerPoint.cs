// Stand-in for PowerPoint, a host program that these machines lack, in place of its interop
// assemblies. It drives no application: SaveAs as JPEG reads the slides of a .pptx from its
// ppt/slides/slideN.xml entries and writes one blank JPEG per slide, named Slide1.jpg, Slide2.jpg…,
// with Magick.NET (System.Drawing's GLib clashes with Magick.NET's in one Mono process).
using ImageMagick;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Core
{
    public enum MsoTriState
    {
        msoFalse,
        msoTrue
    }
}

namespace Microsoft.Office.Interop.PowerPoint
{
    using Microsoft.Office.Core;

    public enum PpSaveAsFileType
    {
        ppSaveAsJPG
    }

    public class Application
    {
        public Presentations Presentations { get; } = new Presentations();
    }

    public class Presentations
    {
        public Presentation Open(string fileName, MsoTriState readOnly, MsoTriState untitled, MsoTriState withWindow)
        {
            return new Presentation(fileName);
        }
    }

    public class Presentation
    {
        private static readonly Regex SlideEntry = new Regex(@"^ppt/slides/slide\d+\.xml$");
        private readonly string _fileName;

        public Presentation(string fileName)
        {
            _fileName = fileName;
        }

        /// <summary>
        /// Writes one blank JPEG per slide into the folder <paramref name="fileName"/>.
        /// </summary>
        public void SaveAs(string fileName, PpSaveAsFileType fileFormat, MsoTriState embedFonts)
        {
            int count;
            using (var zip = new ZipArchive(File.OpenRead(_fileName)))
            {
                count = zip.Entries.Count(entry => SlideEntry.IsMatch(entry.FullName));
            }

            Directory.CreateDirectory(fileName);
            using (var image = new MagickImage(MagickColors.White, 960, 540))
            {
                for (var slide = 1; slide <= count; slide++)
                {
                    image.Write(Path.Combine(fileName, $"Slide{slide}.jpg"), MagickFormat.Jpeg);
                }
            }
        }

        public void Close()
        {
        }
    }
}
