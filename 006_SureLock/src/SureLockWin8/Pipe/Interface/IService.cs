/*
 * WCF service contract with one operation that takes a path and a key string.
 */
using System.ServiceModel;

namespace SureLockWin8
{
    [ServiceContract]
    public interface IService
    {
        [OperationContract]
        void HandleAnalyticsRequest(string path, string secretKey);
    }
}
