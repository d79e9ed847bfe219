/*
 * Global access to the active IServiceLocator, used by importers, feedback and import setup.
 */
using System;

namespace HyperSlide.Core.Services
{
    public static class ServiceLocator
    {
        public static IServiceLocator Current { get; set; }

        /// <summary>
        /// Calls the factory once, immediately; a null factory throws ArgumentNullException.
        /// </summary>
        public static void SetServiceLocator(Func<IServiceLocator> create)
        {
            if (create == null)
            {
                throw new ArgumentNullException("create");
            }
            Current = create();
        }
    }
}
