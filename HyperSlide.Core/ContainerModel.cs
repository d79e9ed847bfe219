/*
 * Describes a named, coloured, ordered container that refers to presentations by their Id strings.
 */
using System.Collections.ObjectModel;

namespace HyperSlide.Core
{
    public class ContainerModel
    {
        public string Id { get; set; }
        public int Order { get; set; }
        public string Name { get; set; }
        public string ColorHex { get; set; }
        public ObservableCollection<string> PresentationIds { get; set; }

        /// <summary>
        /// Gives "0" when PresentationIds is null, otherwise the count as text, so three Ids show
        /// "3".
        /// </summary>
        public string ContainerItemCount
        {
            get
            {
                if (PresentationIds == null)
                {
                    return "0";
                }

                return PresentationIds.Count.ToString();
            }
        }
    }
}
