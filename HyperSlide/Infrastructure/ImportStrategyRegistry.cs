/*
 * Maps file patterns to the importer that turns a file of that type into slide images. Both
 * PowerPoint patterns point to one PowerPointImporter instance, so they share its Presentation.
 */
using HyperSlide.Core;
using HyperSlide.Core.Services;
using System.Collections.Generic;
using System.Linq;

namespace HyperSlide.Infrastructure
{
    public class ImportStrategyRegistry : IImportStrategyRegistry
    {
        Dictionary<string, PresentationImporter> registry = new Dictionary<string, PresentationImporter>();

        public ImportStrategyRegistry(ISettingsService settings, IFileSystemService fileSysService)
        {
            registry.Add("*.pdf", new PdfImporter(settings, fileSysService));
            var pptImporter = new PowerPointImporter(settings, fileSysService);
            registry.Add("*.pptx", pptImporter);
            registry.Add("*.ppt", pptImporter);
        }

        /// <summary>
        /// Returns the pair at position i in the dictionary's enumeration order; an out-of-range i
        /// gives a default pair with null key and value.
        /// </summary>
        public KeyValuePair<string, PresentationImporter> GetItem(int i)
        {
            return registry.Skip(i).FirstOrDefault();
        }

        public int Count()
        {
            return registry.Count;
        }

        /// <summary>
        /// Expects the extension with its dot, e.g. ".pdf" looks up "*.pdf"; the match is
        /// case-sensitive and an unknown key throws KeyNotFoundException.
        /// </summary>
        public PresentationImporter Item(string extension)
        {
            return registry["*" + extension];
        }
    }
}
