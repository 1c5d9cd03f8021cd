/*
 * Exception for serialization failures, with constructors that pass a message and an inner
 * exception on to SystemException.
 */
using System;
using System.Runtime.Serialization;
namespace SSCore.Runtime.Serialization
{
    public class SerializationException : SystemException
    {
        public SerializationException()
        {
        }
        public SerializationException(string message)
            : base(message)
        {
        }
        public SerializationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

}
