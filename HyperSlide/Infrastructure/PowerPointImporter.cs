/*
 * Imports .ppt and .pptx files by starting PowerPoint through COM interop, opening the file
 * without a window and exporting every slide as a JPEG into the presentation's folder. The
 * exported names are then padded so the slide number has three digits and name order matches slide
 * order. GenerateImages needs Presentation.FolderLocation set, because both the export and the
 * rename pass use it.
 */
using HyperSlide.Core;
using HyperSlide.Core.Models;
using HyperSlide.Core.Services;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using System;
using System.Collections.Generic;
using System.Linq;

namespace HyperSlide.Infrastructure
{
    public class PowerPointImporter : PresentationImporter
    {
        public PowerPointImporter(ISettingsService settings, IFileSystemService fileSysService) : base(settings, fileSysService)
        {
            this.Presentation = new FilePresentation();
            this.Presentation.Slides = new List<Slide>();
        }

        public override void GenerateImages(string path)
        {
            // Each call starts a new PowerPoint automation instance.
            Microsoft.Office.Interop.PowerPoint.Application applicationobject = new
                Microsoft.Office.Interop.PowerPoint.Application();

            // Open the source file
            Microsoft.Office.Interop.PowerPoint.Presentation currentpresentation =
                applicationobject.Presentations.Open(path, MsoTriState.msoFalse,
                                            MsoTriState.msoFalse, MsoTriState.msoFalse);

            // Saveas the working PowerPoint and call close
            currentpresentation.SaveAs(getLocalStoreFolder(),
                PpSaveAsFileType.ppSaveAsJPG, MsoTriState.msoFalse);
            // The presentation is closed before renaming, once the export files are written.
            currentpresentation.Close();
            renameFiles();
        }

        private void renameFiles()
        {
            // PowerPoint generates a bizarre name. Here we make a pass at renaming to 
            // fit our needs and sometimes powerpoint does strange things that have to
            // be handled.
            var images = FileSysService.GetDirectoryFileList(Presentation.FolderLocation)
                                       .Where(file => file.EndsWith(".jpg", StringComparison.OrdinalIgnoreCase));
            // The listing is sorted with OrderBy, which reads the whole directory before yielding
            // the first name, so renames inside this loop don't change what is enumerated.
            foreach (var file in images)
            {
                string newfilename = buildFilename(file);
                FileSysService.RenameFile(file, newfilename);
            }
        }

        /// <summary>
        /// Pads one- and two-digit numbers after a five-character prefix. Example: "Slide1.jpg" (10
        /// chars) becomes "Slide001.jpg", "Slide12.jpg" (11) becomes "Slide012.jpg", and
        /// "Slide123.jpg" (12) stays as it is.
        /// </summary>
        private string buildFilename(string filename)
        {
            // The directory part keeps its trailing separator, so the file name and the rebuilt
            // path join without adding one.
            string path = filename.Substring(0, filename.LastIndexOf(System.IO.Path.DirectorySeparatorChar) + 1);
            string justFilename = filename.Substring(path.Length, filename.Length - path.Length);
            if (justFilename.Length == 10)
            {
                justFilename = justFilename.Substring(0, 5) + "00" + justFilename.Substring(5, justFilename.Length - 5);
            }
            else if (justFilename.Length == 11)
            {
                justFilename = justFilename.Substring(0, 5) + "0" + justFilename.Substring(5, justFilename.Length - 5);
            }
            return path + justFilename;
        }

        private string getLocalStoreFolder()
        {
            return Presentation.FolderLocation;
        }
    }
}
