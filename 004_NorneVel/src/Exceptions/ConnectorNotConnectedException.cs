/*
 * Exception for a connector that is null or not connected; the parameterless form supplies that
 * text as its message.
 */
namespace NorneVel.Exceptions
{
    public class ConnectorNotConnectedException : PBException
    {
        public ConnectorNotConnectedException() : base("Connector is null or not connected.")
        {}

        public ConnectorNotConnectedException(string message) : base(message)
        {}

        /// <summary>
        /// The inner exception must be a PBException, which is narrower than what the base class
        /// accepts.
        /// </summary>
        public ConnectorNotConnectedException(string message, PBException inner) : base(message, inner)
        {}
    }
}
