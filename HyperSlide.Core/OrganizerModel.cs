/*
 * Holds the observable list of containers that organizes presentations.
 */
using System.Collections.ObjectModel;

namespace HyperSlide.Core
{
    public class OrganizerModel
    {
        public ObservableCollection<ContainerModel> Containers { get; set; }
    }
}
