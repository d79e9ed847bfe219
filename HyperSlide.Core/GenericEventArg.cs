/*
 * Event arguments carrying one read-only value of any type, set at construction.
 */
using System;

namespace HyperSlide.Core
{
    public class GenericEventArg<T> : EventArgs
    {
        private T m_value;

        public GenericEventArg(T value)
        {
            this.m_value = value;
        }

        public T Value
        {
            get { return m_value; }
        }
    }
}
