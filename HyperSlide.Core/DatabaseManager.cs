/*
 * Coordinates importing, caching and saving presentations, the user and containers. An import goes
 * through ImporterDirector, is added to the in-memory Database, then written to the store
 * repository. The user is read from the store once and cached, and updates replace that cache and
 * write through. Container and presentation-list calls go straight to the repository, and import
 * preparation needs ServiceLocator set first.
 */
using HyperSlide.Core.Models;
using HyperSlide.Core.Services;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace HyperSlide.Core
{
    public class DatabaseManager
    {
        private ImporterDirector _importerDirector;
        private IStoreRepository _storeRepo;

        public DatabaseManager(ImporterDirector importerDirector, IStoreRepository storeRepo)
        {
            _importerDirector = importerDirector;
            _storeRepo = storeRepo;
        }

        /// <summary>
        /// In-memory cache that RetrieveUser and imports create when it is null.
        /// </summary>
        public Database Database { get; set; }

        /// <summary>
        /// The method process slides passed in and update them to store.
        /// </summary>
        /// <param name="presentation">The presentation that contains all its slides.</param>
        public void UpdatePresentation(Presentation presentation)
        {
            // Only slides flagged Modified are sent, so a presentation with no changed slides
            // yields an empty list.
            var result = presentation.Slides.Where(slide => slide.State.Equals(DataState.Modified));
            var modifiedSlides = new List<Slide>();
            foreach (var slide in result)
            {
                // Each slide is cloned, so the store receives copies detached from the live
                // presentation's slide objects.
                modifiedSlides.Add(slide.Clone());
            }
            _storeRepo.UpdateSlides(modifiedSlides);
        }

        /// <summary>
        /// Return a <see cref="FilePresentation"/> that represent the newly imported presentation from <paramref name="path"/>.
        /// </summary>
        public Presentation ImportPresentation(string path)
        {
            // Construct returns null for a blank path, and addToDatabase then ignores it.
            var presentation = _importerDirector.Construct(path);
            addToDatabase(presentation);
            saveToStore(presentation);

            return presentation;
        }

        public List<Presentation> RetrievePresentations()
        {
            return _storeRepo.RetrievePresentations();
        }

        public UserModel RetrieveUser()
        {
            if (Database == null)
            {
                Database = new Database();
            }

            if (Database.User == null)
            {
                // The store is read only while no user is cached, and later calls return the same
                // instance.
                Database.User = _storeRepo.RetrieveUser();
            }
            return Database.User;
        }

        public void UpdateUserModel(UserModel user)
        {
            Database.User = user;
            _storeRepo.UpdateUser(user);
        }

        /// <summary>
        /// Prepare a presentation for import that included all settings needed for importing.
        /// </summary>
        public FilePresentation PreparePresentationForImport()
        {
            // InitializePresentation resets FileFilter to the importer's base text, so keys
            // appended below do not pile up across calls.
            var filePres = _importerDirector.InitializePresentation();
            var importers = ServiceLocator.Current.GetInstance<IImportStrategyRegistry>();

            var count = importers.Count();
            for (var i = 0; i < count; i++)
            {
                // Each registered key gets a trailing semicolon, so keys A and B leave the base
                // text followed by A;B;.
                filePres.FileFilter += string.Format("{0};", importers.GetItem(i).Key);
            }

            return filePres;
        }

        public void CreateFolder(ContainerModel model)
        {
            _storeRepo.CreateContainer(model);
        }

        public ObservableCollection<ContainerModel> RetrieveContainers()
        {
            var containers = new ObservableCollection<ContainerModel>();
            var organizer = _storeRepo.RetrieveOrganizer();
            if (organizer != null)
            {
                // With no organizer an empty collection is returned; otherwise this is the
                // organizer's own Containers instance.
                containers = organizer.Containers;
            }

            return containers;
        }

        public void UpdateContainer(ContainerModel container)
        {
            _storeRepo.UpdateContainer(container);
        }

        /// <summary>
        /// Adds a non-null presentation, creating Database and its list on first use.
        /// </summary>
        private void addToDatabase(Presentation newPresentation)
        {
            if (newPresentation == null)
            {
                return;
            }

            if (Database == null)
            {
                Database = new Database();
            }
            if (Database.Presentations == null)
            {
                Database.Presentations = new List<Presentation>();
            }
            Database.Presentations.Add(newPresentation);
        }

        /// <summary>
        /// Create a record of presentation into storage.
        /// </summary>
        /// <param name="presentation">The presentation being saved.</param>
        private void saveToStore(Presentation presentation)
        {
            _storeRepo.CreatePresentation(presentation);
        }

    }

}
