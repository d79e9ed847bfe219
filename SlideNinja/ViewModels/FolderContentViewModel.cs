/*
 * Backs the folder overview screen: it loads folders and their presentations from DatabaseManager,
 * lets the user add a folder or open one, and decides whether to show a feedback box. The
 * constructor starts initializeAsync in the background, which calls dataRefreshAsync and then asks
 * the Feedback service whether feedback should be requested. dataRefreshAsync reads the database
 * on a worker thread and then swaps in a new Containers collection. AddFolderAsync, Refresh and
 * SubmitFeedback each catch their own exceptions, log them and call ShowError on the shared
 * MainViewModel.
 */
using HyperSlide.Core;
using HyperSlide.Core.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;

namespace SlideNinja.ViewModels
{
    public class FolderContentViewModel : BaseViewModel
    {
        #region Properties
        /// <summary>
        /// Put into FeedbackText only at the end of initializeAsync, after the feedback decision
        /// has been made.
        /// </summary>
        private const string FeedbackHint = "Enter your feedback here..";
        private ILogging _logger;

        private MainViewModel _mainView;
        private DatabaseManager _dbManager;
        private int _presentationCount;

        private ObservableCollection<FolderModel> _containers;
        private string _folderName;
        private Color _selectedColor;

        private Visibility _feedbackVisibility;
        private string _feedbackText;

        /// <summary>
        /// The setter raises no change notification, so every place that fills or replaces the
        /// collection calls NotifyPropertyChanged("Containers") itself.
        /// </summary>
        public ObservableCollection<FolderModel> Containers
        {
            get { return _containers; }
            set { _containers = value; }
        }
        public string FolderName
        {
            get { return _folderName; }
            set { _folderName = value; NotifyPropertyChanged("FolderName"); }
        }

        public Color SelectedColor
        {
            get { return _selectedColor; }
            set { _selectedColor = value; NotifyPropertyChanged("SelectedColor"); }
        }

        public Visibility FeedbackVisibility
        {
            get { return _feedbackVisibility; }
            set { _feedbackVisibility = value; NotifyPropertyChanged("FeedbackVisibility"); }
        }

        public string FeedbackText
        {
            get { return _feedbackText; }
            set { _feedbackText = value; NotifyPropertyChanged("FeedbackText"); }
        }

        public string Version
        {
            get { return string.Format(Application.Current.FindResource("AppVersion") as string, App.VersionNumber.Remove(App.VersionNumber.Length - 2)); }
        }
        #endregion

        /// <summary>
        /// Initialize does not wait for the load, so the constructor returns while Containers is
        /// still null; it is filled only when the first dataRefreshAsync completes.
        /// </summary>
        public FolderContentViewModel(MainViewModel mainView, DatabaseManager dbManager, ILogging logger)
        {
            _mainView = mainView;
            _dbManager = dbManager;
            _logger = logger;
            Initialize();
        }

        public async Task AddFolderAsync()
        {
            try
            {
                // The new folder's Order is one past the current highest: with orders 1, 3 and 2
                // the last after sorting is 3, so the new folder gets 4. With no folders, a fresh
                // ContainerModel supplies the base Order.
                FolderModel container = Containers.OrderBy(p => p.Order).LastOrDefault();
                if (container == null)
                    container = new FolderModel(new ContainerModel());

                FolderModel newFolderModel = new FolderModel(new ContainerModel()
                {
                    Name = FolderName,
                    Id = Guid.NewGuid().ToString(),
                    ColorHex = SelectedColor.ToString(),
                    Order = container.Order + 1,
                });

                // The folder appears in the UI before it is written; FolderName and SelectedColor
                // are reset only after CreateFolder returns without throwing.
                Containers.Add(newFolderModel);
                NotifyPropertyChanged("Containers");
                await Task.Run(() =>
                {
                    _dbManager.CreateFolder(newFolderModel);                   
                });
                FolderName = null;
                // The default Color has all channels at zero, which clears the color picker
                // selection.
                SelectedColor = new Color();
            }
            catch (Exception ex)
            {
                _logger.Error("AddFolderAsync() failed.", ex);
                _mainView.ShowError();
            }
        }

        public void ContainerSelected(ContainerModel container)
        {
            // The container is stored on the shared MainViewModel before navigation is requested,
            // so it is already there when the selection view opens.
            _mainView.SelectedContainer = container;
            _mainView.GoToSelectionView();
        }

        public async Task Refresh()
        {
            try
            {
                await dataRefreshAsync();
            }
            catch (Exception ex)
            {
                _logger.Error("Refresh() failed.", ex);
                _mainView.ShowError();
            }
        }

        public async Task SubmitFeedback()
        {
            try
            {
                await Task.Run(() => { sendFeedback(); });
            }
            catch (Exception ex)
            {
                _logger.Error("SubmitFeedback() failed.", ex);
                _mainView.ShowError();
            }
        }

        private void Initialize()
        {
            // The task is not awaited. initializeAsync catches its own exceptions and reports them
            // through the logger and ShowError.
            Task.Run(() => { initializeAsync().ConfigureAwait(false); });
        }

        /// <summary>
        /// Both database reads and the matching of presentations to containers run on a worker
        /// thread. The collection is then rebuilt on the calling context, and each folder's Slides
        /// gets one cover slide filename per matching presentation.
        /// </summary>
        private async Task dataRefreshAsync()
        {
            var containerWithSlides = new List<FolderModel>();
            await Task.Run(() =>
            {
                ObservableCollection<ContainerModel> dbContainers = _dbManager.RetrieveContainers();
                List<Presentation> presentations = _dbManager.RetrievePresentations();
                _presentationCount = presentations.Count;
                foreach (var item in dbContainers)
                {
                    // A container whose PresentationIds is null matches no presentations and gets
                    // an empty Slides list.
                    List<Presentation> pres = presentations.FindAll(p => item.PresentationIds == null ? false : item.PresentationIds.Contains(p.Id));
                    FolderModel folder = new FolderModel(item);
                    folder.Slides = new List<string>();
                    pres.ForEach(p => folder.Slides.Add(p.CoverSlide.Filename));
                    containerWithSlides.Add(folder);
                }
            });
            // A new collection replaces the old one, so anything holding the previous instance
            // sees no changes until the notification below.
            Containers = new ObservableCollection<FolderModel>();
            containerWithSlides.ForEach(AddContainer);
            NotifyPropertyChanged("Containers");
        }

        private async Task initializeAsync()
        {
            try
            {
                bool shouldAskForFeedback = false;
                FeedbackVisibility = Visibility.Collapsed;
                await dataRefreshAsync();

                // The counts are sent after the refresh so that they reflect the data just loaded;
                // _presentationCount is set inside dataRefreshAsync.
                App.Tracker.TrackEvent(EventAction.Count, EventCategory.Folder, Containers.Count);
                App.Tracker.TrackEvent(EventAction.Count, EventCategory.Presentation, _presentationCount);
                await Task.Run(() =>
                {
                    Feedback feedback = ServiceLocator.Current.GetInstance<Feedback>();
                    shouldAskForFeedback = feedback.shouldAskForFeedback();
                });
                // The box stays collapsed unless the Feedback service asks for feedback, and it
                // stays collapsed if any earlier step throws.
                FeedbackVisibility = shouldAskForFeedback ? Visibility.Visible : Visibility.Collapsed;
                this.FeedbackText = FeedbackHint;
            }
            catch (Exception ex)
            {
                _logger.Error("initializer() failed.", ex);
                _mainView.ShowError();
            }
        }

        /// <summary>
        /// Runs on a worker thread from SubmitFeedback and saves whatever FeedbackText holds at
        /// that moment, including the hint text if the user has not changed it.
        /// </summary>
        private void sendFeedback() {
            Feedback feedback = ServiceLocator.Current.GetInstance<Feedback>();
            feedback.SaveFeedback(FeedbackText);
        }

        private void AddContainer(FolderModel c)
        {
            Containers.Add(c);
        }
    }
}
