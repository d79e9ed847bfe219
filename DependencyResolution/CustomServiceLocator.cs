/*
 * Builds every application service once, in dependency order, and hands them out by type. The
 * constructor creates each object, passes earlier ones into later constructors, and stores each
 * under the type callers will ask for. GetInstance then looks up that type. The dictionary is
 * static, so all locator instances share the set built by the most recent constructor call.
 */
using System;
using System.Collections.Generic;
using HyperSlide.Core;
using HyperSlide.Core.Services;
using HyperSlide.Audio;
using HyperSlide.Infrastructure;

namespace DependencyResolution
{
    public class CustomServiceLocator : IServiceLocator
    {
        /// <summary>
        /// Shared by all instances. Constructing another locator replaces the whole dictionary,
        /// including services handed out earlier.
        /// </summary>
        private static Dictionary<Type, object> _services { get; set; }

        /// <summary>
        /// The version string is used only by the analytics service.
        /// </summary>
        public CustomServiceLocator(string version)
        {
            _services = new Dictionary<Type, object>();

            IFileSystemService fileSystemService = new FileSystemService();
            // Dictionary.Add throws ArgumentException on a repeated key, so each type may be
            // registered only once.
            _services.Add(typeof(IFileSystemService), fileSystemService);

            ILogging logging = new Logging();
            _services.Add(typeof(ILogging), logging);

            IAudioConverter audioConverter = new WaveToMp3Converter(fileSystemService);
            _services.Add(typeof(IAudioConverter), audioConverter);
            IAudioRecorder audioRecorder = new AudioRecorder();
            _services.Add(typeof(IAudioRecorder), audioRecorder);

            ISerializer serializer = new Serializer();
            _services.Add(typeof(ISerializer), serializer);

            ISettingsService settingsService = new SettingsService();
            _services.Add(typeof(ISettingsService), settingsService);

            // The importers are keyed by their concrete classes, so callers must request
            // PdfImporter itself, not an interface.
            PdfImporter pdfImporter = new PdfImporter(settingsService, fileSystemService);
            _services.Add(typeof(PdfImporter), pdfImporter);

            PowerPointImporter powerPointImporter = new PowerPointImporter(settingsService, fileSystemService);
            _services.Add(typeof(PowerPointImporter), powerPointImporter);

            JsonStoreRepository jsonStoreRepository = new JsonStoreRepository(serializer, fileSystemService, settingsService);
            // Stored only under IStoreRepository, so a request for JsonStoreRepository would find
            // no entry.
            _services.Add(typeof(IStoreRepository), jsonStoreRepository);

            ImportStrategyRegistry importStrategyRegistry = new ImportStrategyRegistry(settingsService, fileSystemService);
            _services.Add(typeof(IImportStrategyRegistry), importStrategyRegistry);

            ImporterDirector importerDirector = new ImporterDirector();
            _services.Add(typeof(ImporterDirector), importerDirector);

            // The same repository and director instances go to DatabaseManager, so all consumers
            // share them.
            DatabaseManager databaseManager = new DatabaseManager(importerDirector, jsonStoreRepository);
            _services.Add(typeof(DatabaseManager), databaseManager);

            PresentationAudioRecorder presentationAudioRecorder = new PresentationAudioRecorder(audioRecorder, jsonStoreRepository, audioConverter, fileSystemService);
            _services.Add(typeof(PresentationAudioRecorder), presentationAudioRecorder);

            IAnalytics analytics = new SlideNinja.Analytics.Analytics(version);
            _services.Add(typeof(IAnalytics), analytics);

            Feedback feedback = new Feedback(databaseManager);
            _services.Add(typeof(Feedback), feedback);

            IUpdateService updatingService = new Updater(settingsService, logging, databaseManager);
            _services.Add(typeof(IUpdateService), updatingService);
        }

        public T GetInstance<T>() where T : class
        {
            // An unregistered T makes the indexer throw KeyNotFoundException rather than return
            // null.
            return _services[typeof(T)] as T;
        }
    }
}
