using HyperSlide.Core.Services;
using System;

namespace HyperSlide.Audio
{
    /// <summary>
    /// Keeps the peak level of each block of NotificationCount samples, e.g. for a level meter.
    /// </summary>
    public class SampleAggregator : ISampleAggregator
    {
        private float _blockPeak;
        private int _count;

        public int NotificationCount { get; set; } = 800;

        /// <summary>
        /// Peak of the last complete block, from 0 to 1.
        /// </summary>
        public float Peak { get; private set; }

        public void Add(float value)
        {
            _blockPeak = Math.Max(_blockPeak, Math.Abs(value));
            if (++_count >= NotificationCount)
            {
                Peak = _blockPeak;
                _blockPeak = 0;
                _count = 0;
            }
        }
    }
}
