/*
 * In-memory holder for presentations, the organizer and the user, filled lazily by
 * DatabaseManager.
 */
using System.Collections.Generic;

namespace HyperSlide.Core
{
    public class Database
    {
        public List<Presentation> Presentations { get; set; }
        public OrganizerModel Organizer { get; set; }
        public UserModel User { get; set; }
    }
}
