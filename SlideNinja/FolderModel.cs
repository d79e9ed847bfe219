using HyperSlide.Core;
using System.Collections.Generic;

namespace SlideNinja
{
    /// <summary>
    /// A folder as the folder screen shows it: the stored container with the cover images of its
    /// presentations.
    /// </summary>
    public class FolderModel : ContainerModel
    {
        public FolderModel(ContainerModel container)
        {
            Id = container.Id;
            Order = container.Order;
            Name = container.Name;
            ColorHex = container.ColorHex;
            PresentationIds = container.PresentationIds;
        }

        /// <summary>
        /// Cover slide image paths.
        /// </summary>
        public List<string> Slides { get; set; }
    }
}
