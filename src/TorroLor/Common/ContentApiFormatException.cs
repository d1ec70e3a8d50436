/*
 * Signals that content data received from the server failed validation.
 */
using System;

namespace TorroLor.Common
{
    public class ContentApiFormatException : Exception
    {
        public ContentApiFormatException(string message)
            : base(message)
        {
        }
    }
}
