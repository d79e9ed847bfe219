using HyperSlide.Core.Services;
using System;
using System.Diagnostics;

namespace HyperSlide.Audio
{
    /// <summary>
    /// Encodes a WAV file to MP3 with the lame encoder, which must be on the PATH.
    /// </summary>
    public class WaveToMp3Converter : IAudioConverter
    {
        private const string Encoder = "lame";

        /// <summary>
        /// The file system is taken as CustomServiceLocator hands it in; lame reads and writes the files.
        /// </summary>
        public WaveToMp3Converter(IFileSystemService fileSystem)
        {
        }

        /// <summary>
        /// Throws when the encoder fails, a missing WAV included, so the caller keeps the WAV.
        /// </summary>
        public void Convert(string oldFileName, string newFileName)
        {
            var startInfo = new ProcessStartInfo(Encoder, $"--quiet \"{oldFileName}\" \"{newFileName}\"")
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardError = true
            };
            using (var process = Process.Start(startInfo))
            {
                var error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new ApplicationException($"{Encoder} failed with exit code {process.ExitCode}: {error}");
                }
            }
        }
    }
}
