/*
 * Keeps the user, presentations, organizer containers and slides in one JSON file in the store
 * folder. Each read loads and deserializes the whole file into a new Database and puts the store
 * folder in front of stored slide paths. Each change loads again, edits that copy, strips the
 * prefix back off and rewrites the whole file. Callers therefore always get new objects, and
 * editing them changes nothing until an Update or Create method is called. A per-instance
 * semaphore only covers the file read and the file write themselves.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using HyperSlide.Core;
using HyperSlide.Core.Services;
using System.Threading;
using System.Collections.ObjectModel;

namespace HyperSlide.Infrastructure
{
    public class JsonStoreRepository : IStoreRepository
    {
        ISerializer _serializer;
        IFileSystemService _fileSystemSvc;
        Settings _settings;

        /// <summary>
        /// Settings are read once here, and the store folder is created before any read or write.
        /// </summary>
        public JsonStoreRepository(ISerializer serializer, IFileSystemService fileSystemService,
                                   ISettingsService settings)
        {
            _serializer = serializer;
            _fileSystemSvc = fileSystemService;
            _settings = settings.RetrieveSettings();
            initialize();
        }

        /// <summary>
        /// A missing user is returned as a new UserModel but is not saved, so each call returns a
        /// different empty object until UpdateUser saves one.
        /// </summary>
        public UserModel RetrieveUser()
        {
            var db = retrieveDatabase();
            if (db.User == null)
            {
                db.User = new UserModel();
            }
            return db.User;
        }

        /// <summary>
        /// Returns null when no stored presentation has this Id.
        /// </summary>
        public Presentation RetrievePresentation(string id)
        {
            var db = retrieveDatabase();
            return db.Presentations.Where(pres => pres.Id.Equals(id)).FirstOrDefault();
        }

        public List<Presentation> RetrievePresentations()
        {
            var db = retrieveDatabase();
            return db.Presentations;
        }

        /// <summary>
        /// May be null until CreateContainer has saved the first container.
        /// </summary>
        public OrganizerModel RetrieveOrganizer()
        {
            var db = retrieveDatabase();
            return db.Organizer;
        }

        /// <summary>
        /// An unknown Id is ignored and nothing is written. A match is removed and the new object
        /// appended, so the updated presentation moves to the end of the list.
        /// </summary>
        public void UpdatePresentation(Presentation presentation)
        {
            if (presentation == null)
            {
                return;
            }

            var db = retrieveDatabase();
            var foundItem = db.Presentations.Where(item => item.Id.Equals(presentation.Id)).FirstOrDefault();
            if (foundItem != null)
            {
                db.Presentations.Remove(foundItem);
                db.Presentations.Add(presentation);
                serializeAndSave(db);
            }
        }

        /// <summary>
        /// As with presentations, a matched container is removed and appended, so it moves to the
        /// end of the collection; an unknown Id writes nothing.
        /// </summary>
        public void UpdateContainer(ContainerModel container)
        {
            if(container == null)
            {
                return;
            }

            var db = retrieveDatabase();
            var foundContainer = db.Organizer.Containers.Where(item => item.Id.Equals(container.Id)).FirstOrDefault();
            if (foundContainer != null)
            {
                db.Organizer.Containers.Remove(foundContainer);
                db.Organizer.Containers.Add(container);
                serializeAndSave(db);
            }
        }

        /// <summary>
        /// Every slide is taken to belong to the presentation of the first slide. The stored order
        /// is kept, and input slides whose Id isn't stored are dropped. Example: stored A, B, C and
        /// input B' and D gives A, B' (marked Current), C.
        /// </summary>
        public void UpdateSlides(IEnumerable<Slide> slides)
        {
            if (slides == null || slides.Count() < 1)
            {
                return;
            }

            var db = retrieveDatabase();
            var presentation = db.Presentations.Where(item => item.Id.Equals(slides.First().PresentationId)).FirstOrDefault();
            List<Slide> newSlides = new List<Slide>();
            foreach (var oldSlide in presentation.Slides)
            {
                // If two input slides share an Id, the first one wins.
                Slide slide = slides.Where(s => s.Id.Equals(oldSlide.Id))
                                    .FirstOrDefault();

                if (slide != null && slide.Id.Equals(oldSlide.Id))
                {
                    // Replaced slides are marked Current before they are saved.
                    slide.State = DataState.Current;
                    newSlides.Add(slide);
                }
                else
                {
                    newSlides.Add(oldSlide);
                }
            }
            //Requires dumping the previous slides. We've built the new ones
            //above by iterating the existing slides and replacing slides with same id
            presentation.Slides = newSlides;
            serializeAndSave(db);
        }

        /// <summary>
        /// Replaces the stored user as a whole.
        /// </summary>
        public void UpdateUser(UserModel user)
        {
            if(user == null)
            {
                return;
            }

            var db = retrieveDatabase();
            db.User = user;
            serializeAndSave(db);
        }

        /// <summary>
        /// Appends without checking for an existing Id, so a duplicate can be stored; lookups then
        /// return the first match.
        /// </summary>
        public void CreatePresentation(Presentation presentation)
        {
            if (presentation == null)
            {
                return;
            }

            var db = retrieveDatabase();
            db.Presentations.Add(presentation);
            serializeAndSave(db);
        }

        /// <summary>
        /// The organizer and its collection are created with the first container.
        /// </summary>
        public void CreateContainer(ContainerModel container)
        {
            if(container == null)
            {
                return;
            }

            var db = retrieveDatabase();
            if(db.Organizer == null)
            {
                db.Organizer = new OrganizerModel();
                db.Organizer.Containers = new ObservableCollection<ContainerModel>();
            }
            db.Organizer.Containers.Add(container);
            serializeAndSave(db);
        }

        /// <summary>
        /// Only the first presentation with this Id is removed, and the file is rewritten only when
        /// something was removed.
        /// </summary>
        public void DeletePresentation(string id)
        {
            if (string.IsNullOrWhiteSpace(id))
            {
                return;
            }

            var db = retrieveDatabase();
            var item = db.Presentations.Where(pres => pres.Id.Equals(id)).FirstOrDefault();
            if (item != null)
            {
                if(db.Presentations.Remove(item))
                {
                    serializeAndSave(db);
                }
            }
        }

        /// <summary>
        /// A missing or empty file gives a new Database with an empty presentation list, while User
        /// and Organizer may stay null. Each call returns a separate object graph.
        /// </summary>
        private Database retrieveDatabase()
        {
            Database db = null;
            string dbPath = getDatabasePath();

            //parallel issues with eager saving. We will punish the next inprocess thread 
            //that tries to read the file while we are saving with locks.
            _locker.WaitOne();
            // The same semaphore guards saveText, so a read never sees a file half written by this
            // instance; it is released even when the read throws.
            string jsonString;
            try
            {
                jsonString = _fileSystemSvc.ReadText(dbPath);
            }
            finally
            {
                _locker.Release();
            }

            if (!string.IsNullOrWhiteSpace(jsonString))
            {
                db = _serializer.Deserialize<Database>(jsonString);
            }

            if (db == null)
            {
                db = new Database();
            }

            if (db.Presentations == null)
            {
                db.Presentations = new List<Presentation>();
            }

            // Stored relative paths are made absolute before any caller sees them.
            db = appendLocalPath(db);

            return db;
        }

        /// <summary>
        /// Example: a stored Filename "p1\\Slide001.jpg" becomes
        /// "&lt;StoreFolder&gt;\\p1\\Slide001.jpg". A stored value that is already absolute comes
        /// back unchanged, because Path.Combine keeps a rooted second part.
        /// </summary>
        private Database appendLocalPath(Database input)
        {
            var path = getLocalPath();
            input.Presentations.ForEach(p =>
            {
                // Path.Combine throws on a null part, so CoverSlide and each of these fields must
                // be set on every stored presentation; blank audio stays blank, as trimLocalPath
                // leaves it.
                if (!string.IsNullOrWhiteSpace(p.CoverSlide.AudioFilename))
                {
                    p.CoverSlide.AudioFilename = Path.Combine(path, p.CoverSlide.AudioFilename);
                }
                p.CoverSlide.Filename = Path.Combine(path, p.CoverSlide.Filename);
                p.CoverSlide.Path = Path.Combine(path, p.CoverSlide.Path);
                p.Slides.ForEach(s =>
                {
                    if (!string.IsNullOrWhiteSpace(s.AudioFilename))
                    {
                        s.AudioFilename = Path.Combine(path, s.AudioFilename);
                    }
                    s.Filename = Path.Combine(path, s.Filename);
                    s.Path = Path.Combine(path, s.Path);
                });
            });

            return input;
        }

        /// <summary>
        /// Changes the given Database in place. Replace removes every occurrence of the prefix, and
        /// values outside the store folder are left as they are.
        /// </summary>
        private Database trimLocalPath(Database input)
        {
            // A trailing separator is added so the stored value keeps no leading separator, e.g.
            // "<StoreFolder>\\p1\\a.jpg" becomes "p1\\a.jpg" on Windows.
            var path = getLocalPath() + Path.DirectorySeparatorChar;
            input.Presentations.ForEach(p =>
            {
                if(!string.IsNullOrWhiteSpace(p.CoverSlide.AudioFilename))
                {
                    p.CoverSlide.AudioFilename = p.CoverSlide.AudioFilename.Replace(path, string.Empty);
                }
                p.CoverSlide.Filename = p.CoverSlide.Filename.Replace(path, string.Empty);
                p.CoverSlide.Path = p.CoverSlide.Path.Replace(path, string.Empty);
                p.Slides.ForEach(s =>
                {
                    if (!string.IsNullOrWhiteSpace(s.AudioFilename))
                    {
                        s.AudioFilename = s.AudioFilename.Replace(path, string.Empty);
                    }
                    s.Filename = s.Filename.Replace(path, string.Empty);
                    s.Path = s.Path.Replace(path, string.Empty);
                });
            });

            return input;
        }

        /// <summary>
        /// Creates the store folder named in settings so that the database file has a place to go.
        /// </summary>
        private void initialize()
        {
            _fileSystemSvc.CreateDirectoryIfNotExists(_settings.StoreFolder);
        }

        /// <summary>
        /// Unnamed semaphore with one slot, so it only coordinates threads using this repository
        /// instance, not other instances or processes.
        /// </summary>
        private Semaphore _locker = new Semaphore(1, 1);
        /// <summary>
        /// The release sits in finally so that a failed write does not leave the semaphore taken
        /// and block every later read.
        /// </summary>
        private void saveText(string text)
        {
            _locker.WaitOne();
            try
            {
                _fileSystemSvc.WriteText(getDatabasePath(), text);
            }
            finally
            {
                _locker.Release();
            }
        }

        /// <summary>
        /// With the absolute StoreFolder that SettingsService builds, Path.Combine drops the first
        /// copy, so the result is StoreFolder joined with StoreFilename.
        /// </summary>
        private string getDatabasePath()
        {
            return  Path.Combine(getLocalPath(), _settings.StoreFolder, _settings.StoreFilename);
        }

        /// <summary>
        /// Builds "&lt;StoreFolder&gt;\\&lt;PresentationId&gt;\\&lt;Id&gt;.txt" with a literal
        /// backslash whatever the platform.
        /// </summary>
        private string getSlidePath(Slide slide)
        {
            return $"{_settings.StoreFolder}\\{slide.PresentationId}\\{slide.Id}.txt";
        }

        /// <summary>
        /// The prefix that is added to and stripped from slide paths is the store folder itself.
        /// </summary>
        private string getLocalPath()
        {
            return _settings.StoreFolder;
        }

        /// <summary>
        /// Trimming must come before serializing so that the file holds relative paths. It also
        /// changes the passed Database, whose paths are relative after this call.
        /// </summary>
        private void serializeAndSave(Database db)
        {
            db = trimLocalPath(db);
            string text = _serializer.Serialize<Database>(db);
            saveText(text);
        }
    }
}
