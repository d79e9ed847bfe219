using HyperSlide.Core.Models;
using HyperSlide.Core.Services;

namespace HyperSlide.Core
{
    /// <summary>
    /// Runs the importer steps in a fixed order; each step depends on the one before.
    /// </summary>
    public class ImporterDirector
    {
        private PresentationImporter _builder;

        /// <summary>
        /// Constructs a presentation.
        /// </summary>
        /// <param name="path">A path to an external filesystem.</param>
        public FilePresentation Construct(string path)
        {
            // An empty path gives null rather than an exception.
            if (string.IsNullOrWhiteSpace(path))
            {
                return null;
            }

            _builder = importerFactory(path);

            // A new importer without an id is initialized first so SetOutputFolder has an id to
            // use.
            if (string.IsNullOrWhiteSpace(_builder.GetPresentation().Id))
            {
                InitializePresentation();
            }

            // Folder first, then images, then slides read from it, then cover from the first
            // slide.
            _builder.SetOutputFolder();
            _builder.GenerateImages(path);
            _builder.LoadSlidesIntoPresentation();
            _builder.SetPresentationCoverSlide();
            _builder.SetPresentationTitle();

            return _builder.GetPresentation();
        }

        /// <summary>
        /// Initialize a <see cref="Presentation"/> object that represent a real presentation on Disk. This method
        /// is typically used to prepare a presentation for <see cref="Construct"/>.
        /// </summary>
        public FilePresentation InitializePresentation()
        {
            // Without a chosen importer, the first registered one is used; it is kept for later
            // Construct calls.
            if (_builder == null)
            {
                var importers = ServiceLocator.Current.GetInstance<IImportStrategyRegistry>();
                _builder = importers.GetItem(0).Value;
            }

            _builder.SetPresentationId();
            _builder.SetPresentationFileProperties();
            return _builder.GetPresentation();
        }

        private PresentationImporter importerFactory(string path)
        {
            var importers = ServiceLocator.Current.GetInstance<IImportStrategyRegistry>();
            //grab the file extension portion of the path and check with the registered importers getting back the appropriate importer
            var extension = System.IO.Path.GetExtension(path);
            return importers.Item(extension);
        }

    }
}
