using System.ServiceModel;

namespace Utility.Interfaces
{
/// <summary>
/// Interface for communication to FallbackService
/// </summary>
    [ServiceContract]
    public interface IFallback
    {
        /// <summary>
        /// This is the only operation the service contract exposes to clients.
        /// </summary>
        [OperationContract]
        void Stop();
    }
}
