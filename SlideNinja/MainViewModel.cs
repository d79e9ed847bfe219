/*
 * The shell view model: MainContent holds the view on screen, and each navigation method replaces
 * it with a view built around this instance. GoToRecorderView and GoToSelectionView push the
 * current content onto a back stack before switching. GoToFolderView does not, and GoBack pops the
 * latest entry and refreshes it. Navigation failures are logged and raise the error flag instead
 * of propagating. Construction starts a background run-count analytics task and then chooses
 * either the update view or the folder view as the first content.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using HyperSlide.Core;
using HyperSlide.Core.Services;
using SlideNinja.Views.Interfaces;

namespace SlideNinja
{
    public class MainViewModel : BaseViewModel
    {
        private ILogging _logger;
        private string _selectedPresentationTitle;
        private string _selectedPresentationId;
        private Visibility _errorVisible;
        private object _content;

        /// <summary>
        /// The back stack of earlier content objects. It is non-generic, so popped entries come
        /// back as object.
        /// </summary>
        private System.Collections.Stack _loadedContent = new System.Collections.Stack();

        public MainViewModel(ILogging logger, IUpdateService updater)
        {
            ErrorVisible = Visibility.Hidden;
            _logger = logger;
            initializer(updater);
        }

        public string Title
        {
            get => _selectedPresentationTitle;

            set
            {
                _selectedPresentationTitle = value;
                NotifyPropertyChanged("Title");
            }
        }

        public string SelectedPresentationId
        {
            get => _selectedPresentationId;

            set
            {
                _selectedPresentationId = value;
                NotifyPropertyChanged("SelectedPresentationId");
            }
        }

        /// <summary>
        /// A plain auto-property without change notification. SelectionViewModel reads this
        /// container and adds imported presentation ids to it.
        /// </summary>
        public ContainerModel SelectedContainer { get; set; }

        public Visibility ErrorVisible
        {
            get => _errorVisible;
            set
            {
                _errorVisible = value;
                NotifyPropertyChanged("ErrorVisible");
            }
        }

        public object MainContent
        {
            get => _content;
            set
            {
                _content = value;
                NotifyPropertyChanged("MainContent");
            }
        }

        public void GoToRecorderView()
        {
            try
            {
                // Saves the view being left so GoBack can return to it.
                _loadedContent.Push(MainContent);
                MainContent = new RecordContentView(this);
            }
            catch (Exception exc)
            {
                _logger.Error("GoToRecorderView() failed.", exc);
                ShowError();
            }
        }

        public void GoToFolderView()
        {
            try
            {
                // The current content is not pushed, so a later GoBack returns to whatever was
                // pushed before, not to the view being left here.
                MainContent = new FolderContentView(this);
            }
            catch (Exception exc)
            {
                _logger.Error("GoToFolderView() failed.", exc);
                ShowError();
            }
        }

        public void GoToSelectionView()
        {
            try
            {
                _loadedContent.Push(MainContent);
                MainContent = new SelectionContent(this);
            }
            catch (Exception exc)
            {
                _logger.Error("GoToSelectionView() failed.", exc);
                ShowError();
            }
        }

        public void GoBack()
        {
            try
            {
                // Going back always clears the error flag and the title first. If the stack is
                // empty, that is the only change.
                ErrorVisible = Visibility.Hidden;
                Title = string.Empty;
                if (_loadedContent.Count > 0)
                {
                    MainContent = _loadedContent.Pop();
                    // If the popped content does not implement IViewModel, the cast gives null.
                    // Refresh then throws, and the catch below logs the error and shows the error
                    // flag.
                    var viewModel = MainContent as IViewModel;
                    viewModel.Refresh();
                }
            }
            catch (Exception exc)
            {
                _logger.Error("GoBack() failed.", exc);
                ShowError();
            }
        }

        public void ShowError()
        {
            ErrorVisible = Visibility.Visible;
        }

        private void initializer(IUpdateService updater)
        {
            // The task is not awaited, so the constructor continues at once while the user record
            // is updated on a thread-pool thread. An exception inside that task is never observed
            // here.
            logAnalytics().ConfigureAwait(false);
            // A pending update replaces the normal first view. A new update check starts only when
            // no update is pending.
            if (updater.HasPendingUpdate(App.VersionNumber))
            {
                MainContent = new UpdateView(this);
            }
            else
            {
                MainContent = new FolderContentView(this);
                updater.CheckForUpdate(App.VersionNumber);
            }
        }

        /// <summary>
        /// Loads or creates the stored user, gives it an id if it has none, increments its run
        /// count and stamps the app version. It then saves the user and reports the count. For
        /// example, a stored RunCount of 4 is saved and tracked as 5.
        /// </summary>
        private async Task logAnalytics()
        {
            Action task = new Action(() =>
            {
                App.Tracker.StartTrack();
                var dbMgr = ServiceLocator.Current.GetInstance<DatabaseManager>();
                var user = dbMgr.RetrieveUser();
                if (user == null)
                {
                    user = new UserModel();
                }

                // This covers both a newly created user and a stored one with a blank id. The
                // generated GUID is saved below, so later runs read it back.
                if (string.IsNullOrWhiteSpace(user.Id))
                {
                    user.Id = Guid.NewGuid().ToString();
                }

                user.RunCount = user.RunCount + 1;
                user.AppVersion = App.VersionNumber;
                dbMgr.UpdateUserModel(user);
                App.Tracker.TrackEvent(EventAction.Count, EventCategory.Run, user.Id, user.RunCount);
            });
            await Task.Run(task);
        }
    }
}
