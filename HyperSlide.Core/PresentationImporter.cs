/*
 * Base class for importers that turn a source file into a FilePresentation on disk.
 * ImporterDirector calls the steps in order: Id and file properties, output folder under the store
 * folder, GenerateImages from the source, then one Slide per file in that folder, cover and title.
 * Derived classes supply GenerateImages, and settings are read once at construction.
 */
using HyperSlide.Core.Models;
using HyperSlide.Core.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace HyperSlide.Core
{
    public abstract class PresentationImporter
    {
        private const string DefaultExt = ".pptx";
        private const string FileFilterText = "All PowerPoint Presentations (.pptx)|";

        /// <summary>
        /// Every step reads this field, and none of the methods here create it.
        /// </summary>
        protected FilePresentation Presentation;
        private Settings _settings;
        protected IFileSystemService FileSysService;
        public PresentationImporter(ISettingsService settings, IFileSystemService fileSysService)
        {
            _settings = settings.RetrieveSettings();
            FileSysService = fileSysService;
        }

        public virtual void SetPresentationId()
        {
            Presentation.Id = Guid.NewGuid().ToString();
        }

        public virtual void SetPresentationTitle()
        {
            Presentation.Title = "Someday you will see presentation title here";
        }

        public virtual void SetPresentationCoverSlide()
        {
            // Only a non-empty slide list sets the cover, and the cover is the first slide.
            if (Presentation.Slides.Count > 0)
            {
                Presentation.CoverSlide = Presentation.Slides.FirstOrDefault();
            }
        }


        public virtual void SetOutputFolder()
        {
            // Needs the Id from SetPresentationId to build the folder path; without it an
            // ApplicationException is thrown.
            if (Presentation == null || string.IsNullOrWhiteSpace(Presentation.Id))
            {
                throw new ApplicationException("The presentation object not initialized or Presentaiton.Id not set.");
            }

            // Store folder data and Id 42 give data/42, using the platform separator.
            Presentation.FolderLocation = Path.Combine(_settings.StoreFolder, Presentation.Id);
            createOutputFolderIfNotExist();
        }

        public virtual void LoadSlidesIntoPresentation()
        {
            var filelist = FileSysService.GetDirectoryFileList(Presentation.FolderLocation);
            // A missing or empty listing leaves Slides untouched.
            if (filelist != null && filelist.Count() > 0)
            {
                var ctr = 1;
                Presentation.Slides = new List<Slide>();
                foreach (var file in filelist)
                {
                    // Order follows the listing and starts at 1, and every slide shares the folder
                    // and starts with empty audio and notes.
                    Presentation.Slides.Add(new Slide
                    {
                        Id = Guid.NewGuid().ToString(),
                        Order = ctr++,
                        Filename = file,
                        Path = Presentation.FolderLocation,
                        PresentationId = Presentation.Id,
                        AudioFilename = String.Empty,
                        Notes = String.Empty
                    });
                }
            }
        }

        public abstract void GenerateImages(string path);

        /// <summary>
        /// Set the default file extension and file filter text used in OpenPresentation dialog.
        /// </summary>
        public void SetPresentationFileProperties()
        {
            // Assigning rather than appending resets any keys DatabaseManager added earlier.
            Presentation.FileFilter = FileFilterText;
            Presentation.DefaultExtension = DefaultExt;
        }

        public FilePresentation GetPresentation()
        {
            return Presentation;
        }

        private void createOutputFolderIfNotExist()
        {
            FileSysService.CreateDirectoryIfNotExists(Presentation.FolderLocation);
        }
    }
}
