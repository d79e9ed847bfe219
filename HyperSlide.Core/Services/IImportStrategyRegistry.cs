/*
 * Importers keyed by file extension, reached by index or by extension.
 */
using System.Collections.Generic;

namespace HyperSlide.Core.Services
{
    public interface IImportStrategyRegistry
    {
        KeyValuePair<string, PresentationImporter> GetItem(int i);
        int Count();
        PresentationImporter Item(string extension);
    }
}
