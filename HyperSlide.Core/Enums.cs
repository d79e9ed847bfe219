/*
 * Shared enumerations: analytics screens, event categories and actions, recorder states, and
 * whether a slide has unsaved changes (Modified).
 */
namespace HyperSlide.Core
{
    public enum Views
    {
        FolderContentView,
        SelectionContentView,
        UpdateView
    }

    public enum EventCategory
    {
        Folder,
        Presentation,
        Run,
        Feedback
    }

    public enum EventAction
    {
        Count,
        Manual
    }

    public enum RecordingState
    {
        Stopped,
        Monitoring,
        Recording,
        RequestedStop,
        Encoding
    }

    public enum DataState
    {
        Current,
        Modified
    }
}
