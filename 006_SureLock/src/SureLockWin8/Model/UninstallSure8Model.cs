using System.Xml.Serialization;
using Microsoft.Win32;
using SureLockUtility.Common;
namespace SureLockWin8.Model
{
    class UninstallSureLockModel
    {
        public UninstallSureLockModel()
        {

        }
    }
}
