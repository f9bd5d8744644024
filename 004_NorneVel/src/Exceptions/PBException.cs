/*
 * Base exception for the program's own errors; it adds nothing beyond the three standard Exception
 * constructors.
 */
using System;

namespace NorneVel.Exceptions
{
    public class PBException : Exception
    {
        public PBException()
        {}

        public PBException(string message) : base(message)
        {}

        public PBException(string message, Exception inner) : base(message, inner)
        {}
    }
}
