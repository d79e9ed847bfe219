/*
 * Writes error and info messages to a log4net logger named after this class, running each write on
 * a thread-pool task. The assembly attribute makes log4net load its XML configuration and reload
 * it when the file changes.
 */
using log4net;
using log4net.Config;
using System;
using System.Reflection;
using System.Threading.Tasks;

[assembly: XmlConfigurator(Watch = true)]

namespace HyperSlide.Core.Services
{
    public class Logging : ILogging
    {
        private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Because the method is async void, the caller returns at once and never sees a failure;
        /// any exception from the write is caught and dropped.
        /// </summary>
        public async void Error(string message, Exception e)
        {
            try
            {
                await Task.Run(() => _log.Error(message, e));
            }
            catch(Exception)
            {
                //ignore swallow
            }
        }

        public async void Info(string message)
        {
            try
            {
                await Task.Run(() => _log.Info(message));
            }
            catch (Exception)
            {
                //ignore swallow
            }
        }
    }
}
