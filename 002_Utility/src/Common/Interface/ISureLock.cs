using System.ServiceModel;
using Utility.Enum;

namespace Utility.Interfaces
{
    /// <summary>
    /// SureLock's control service, served by a running SureLock at net.pipe://localhost/selriren/surelockapi.
    /// </summary>
    [ServiceContract]
    public interface ISureLock
    {
        [OperationContract]
        void Exit(string password, RebootType rebootType);

        [OperationContract]
        void RefreshHomeScreen();

        [OperationContract]
        string ResetPassword(string passcode, string newPassword);

        [OperationContract]
        string GetResetPasscode(string code);

        [OperationContract]
        void UnlockDrive(string drive);

        [OperationContract]
        void SureLockAnalytics(bool enable, string secretKey);

        [OperationContract]
        void ExportSureLockAnalytics();

        [OperationContract]
        void OpenNetworkSettings();
    }
}
