/*
 * Logs errors with their exception, and plain informational messages.
 */
using System;

namespace HyperSlide.Core.Services
{
    public interface ILogging
    {
        void Error(string message, Exception e);
        void Info(string message);
    }
}
