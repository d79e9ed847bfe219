/*
 * Imports a PDF by rendering each page with Magick.NET at 100 dpi and writing it as a JPEG into
 * the presentation's folder. The constructor starts an empty FilePresentation; GenerateImages
 * writes into Presentation.FolderLocation, so that must name an existing folder first.
 */
using HyperSlide.Core;
using HyperSlide.Core.Models;
using HyperSlide.Core.Services;
using ImageMagick;
using System;
using System.Collections.Generic;
using System.IO;

namespace HyperSlide.Infrastructure
{
    public class PdfImporter : PresentationImporter
    {
        public PdfImporter(ISettingsService settings, IFileSystemService fileSysService) : base(settings, fileSysService)
        {
            this.Presentation = new FilePresentation();
            this.Presentation.Slides = new List<Slide>();
        }

        public override void GenerateImages(string path)
        {
            MagickReadSettings settings = new MagickReadSettings();
            // Setting the density to 100 dpi
            settings.Density = new Density(100, 100);

            using (MagickImageCollection images = new MagickImageCollection())
            {
                // Use ServiceLocator because Abstract Factory does not seem to work here
                ILogging log = ServiceLocator.Current.GetInstance<ILogging>();
                log.Info("PdfImporter:Presentation path is: " + path);

                // Reads every page of the file into the collection, one image per page, at the
                // density set above.
                images.Read(path, settings);

                // Write all pages to seperate files
                int page = 1;
                foreach (MagickImage image in images)
                {
                    // Trim crops the plain border around the page content before saving.
                    image.Trim();
                    image.Write($"{Presentation.FolderLocation}{Path.DirectorySeparatorChar}Slide{page++:D3}.jpg");
                }
            }
        }
    }
}
