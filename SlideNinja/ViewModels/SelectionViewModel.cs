/*
 * Backs the selection view for the folder held in MainViewModel.SelectedContainer: it lists that
 * folder's presentations, imports new ones into it and hands a chosen one to the recorder view.
 * loadDatabase filters the stored presentations down to the container's ids, keeps those whose
 * cover slide file exists, and publishes them through Presentations and App.Database. An import
 * runs on a background task behind a progress message, adds the new id to the container, saves it
 * and reloads the list. DefaultExtension and FileFilter read the presentation prepared by
 * InitializeDatabase, so that call must come first. Errors are logged and shown through the main
 * view's error flag.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using HyperSlide.Core;
using HyperSlide.Core.Models;
using HyperSlide.Core.Services;

namespace SlideNinja.ViewModels
{
    public class SelectionViewModel : BaseViewModel
    {
        private const string Importing = "Sit back and relax while Ninja is importing the presentation.";
        private const string Loading = "Yes, my master. Give me few seconds to prepare the presentation for you.";
        private readonly IFileSystemService _fs;
        private readonly IStoreRepository _storeRepository;
        private readonly DatabaseManager _dbMgr;
        private FilePresentation _presentation;
        private ILogging _logger;
        private MainViewModel _mainView;
        private ObservableCollection<Presentation> _presentations;
        private Visibility _progressVisible;
        private string _progressMessage;

        public SelectionViewModel(IStoreRepository storeRepository, DatabaseManager databaseManager, ILogging logger, MainViewModel mainView, IFileSystemService fileSystem)
        {
            ProgressVisible = Visibility.Visible;
            _storeRepository = storeRepository;
            _dbMgr = databaseManager;
            ProgressVisible = Visibility.Hidden;
            _logger = logger;
            _fs = fileSystem;
            _mainView = mainView;
            // The main view's SelectedContainer must already be set, because loadDatabase and the
            // next line both read it.
            loadDatabase();
            FolderName = _mainView.SelectedContainer.Name;
        }

        public ObservableCollection<Presentation> Presentations
        {
            get => _presentations;
            // The setter raises no change notification; loadDatabase raises it explicitly after
            // building the new collection.
            set => _presentations = value;
        }

        public Visibility ProgressVisible
        {
            get => _progressVisible;

            set
            {
                _progressVisible = value;
                NotifyPropertyChanged("ProgressVisible");
            }
        }

        public string ProgressMessage
        {
            get => _progressMessage;

            set
            {
                _progressMessage = value;
                NotifyPropertyChanged("ProgressMessage");
            }
        }

        public string FolderName { get; set; }

        /// <summary>
        /// Both properties throw until InitializeDatabase has stored a prepared presentation in
        /// _presentation.
        /// </summary>
        public string DefaultExtension { get => _presentation.DefaultExtension; }
        public string FileFilter { get => _presentation.FileFilter; }

        public void BackButtonClicked()
        {
            _mainView.GoBack();
        }

        /// <summary>
        /// The choice is stored both globally and by id on the main view before navigating, so both
        /// are set when the recorder view is built.
        /// </summary>
        public void PresentationSelected(Presentation presentation)
        {
            App.Presentation = presentation;
            _mainView.SelectedPresentationId = presentation.Id;
            _mainView.GoToRecorderView();
        }

        public async Task ImportPresentation(string path)
        {
            _logger.Info("SelectionViewModel:Presentation path is: " + path);
            try
            {
                // The import, the container update and the reload all run on a thread-pool thread.
                // loadDatabase therefore replaces Presentations and raises its notification from
                // that thread.
                Action task = new Action(() =>
                {
                    App.Presentation = _dbMgr.ImportPresentation(path);
                    _mainView.SelectedContainer.PresentationIds.Add(App.Presentation.Id);
                    _dbMgr.UpdateContainer(_mainView.SelectedContainer);

                    loadDatabase();
                });
                // The message and progress indicator are set before the await, so they show while
                // the import runs.
                ProgressMessage = SelectionViewModel.Importing;
                ProgressVisible = Visibility.Visible;
                await Task.Run(task);
            }
            catch (Exception exc)
            {
                _logger.Error("ImportPresentation() failed.", exc);
                _mainView.ShowError();
            }

            // This runs after both success and failure, because the catch does not return.
            ProgressVisible = Visibility.Hidden;
        }

        public void InitializeDatabase()
        {
            try
            {
                // The prepared presentation is also published as App.Presentation and stays the
                // shared current presentation until an import or a selection replaces it.
                _presentation = _dbMgr.PreparePresentationForImport();
                App.Presentation = _presentation;
            }
            catch (Exception exc)
            {
                _logger.Error("InitializeDatabase() failed.", exc);
                _mainView.ShowError();
            }
        }

        private void loadDatabase()
        {
            try
            {
                // The shared database object is created on the first load only. Later loads reuse
                // it and replace just its Presentations list.
                if (App.Database == null)
                {
                    App.Database = new Database();
                }

                var presentations = _storeRepository.RetrievePresentations();
                // A container without ids gets an empty collection. The filter below then yields
                // nothing instead of throwing, and later imports can add ids to it.
                if (_mainView.SelectedContainer.PresentationIds == null)
                {
                    _mainView.SelectedContainer.PresentationIds = new ObservableCollection<string>();
                }

                // Keeps the stored order and only the container's ids. For example, container ids
                // {a, c} against stored a, b, c give a, c.
                var selectedPresentations = presentations.Where(p => _mainView.SelectedContainer.PresentationIds.Contains(p.Id)).ToList();
                App.Database.Presentations = selectedPresentations;

                Presentations = new ObservableCollection<Presentation>();
                App.Database.Presentations.ForEach(item =>
                {
                    // A presentation whose cover image file is missing stays in
                    // App.Database.Presentations but is logged and left out of the bound list.
                    if (_fs.FileExists(item.CoverSlide.Filename))
                    {
                        Presentations.Add(item);
                    }
                    else
                    {
                        _logger.Info($"Slide image {item.CoverSlide.Filename} not found.");
                    }
                });

                // Needed because the collection was replaced rather than changed, and the
                // Presentations setter raises no notification.
                NotifyPropertyChanged("Presentations");
            }
            catch (Exception exc)
            {
                _logger.Error("loadDatabase() failed.", exc);
                _mainView.ShowError();
            }
        }
    }
}
