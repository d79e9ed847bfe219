/*
 * Persistent store for presentations, the organizer, the user and containers, with create, read,
 * update and delete operations.
 */
using System.Collections.Generic;

namespace HyperSlide.Core.Services
{
    public interface IStoreRepository
    {
        //Presentation
        Presentation RetrievePresentation(string id);
        List<Presentation> RetrievePresentations();

        //Organizer
        OrganizerModel RetrieveOrganizer();

        //User
        UserModel RetrieveUser();

        //Create
        void CreatePresentation(Presentation presentation);
        void CreateContainer(ContainerModel container);

        //Delete
        void DeletePresentation(string id);

        //Update
        void UpdateSlides(IEnumerable<Slide> slides);
        void UpdateContainer(ContainerModel container);
        /// <summary>
        /// The audio recorder passes a clone here after recording changes slides.
        /// </summary>
        void UpdatePresentation(Presentation presentation);
        void UpdateUser(UserModel user);
    }
}
