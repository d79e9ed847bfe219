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
        private readonly IFileSystemService _fs;

        public WaveToMp3Converter(IFileSystemService fileSystem)
        {
            _fs = fileSystem;
        }

        /// <summary>
        /// Does nothing when the WAV is already gone, as it is for the later slides of a shared
        /// recording; throws when the encoder fails, so the caller keeps the WAV.
        /// </summary>
        public void Convert(string oldFileName, string newFileName)
        {
            if (!_fs.FileExists(oldFileName))
            {
                return;
            }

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
