using System;
using System.IO;
using System.Xml.Serialization;
using Utility.Model;

namespace Utility.Common
{
    /// <summary>
    /// Keeps the licence grace information (SureLockInfoModel) in the program data folder.
    /// </summary>
    public static class SureLockInfo
    {
        private static string InfoPath
        {
            get { return Path.Combine(Logger.Logger.GetProgramDataFolder(), "SureLockInfo.xml"); }
        }

        public static SureLockInfoModel GetInfo()
        {
            try
            {
                if (File.Exists(InfoPath))
                {
                    using (var stream = File.OpenRead(InfoPath))
                        return (SureLockInfoModel)new XmlSerializer(typeof(SureLockInfoModel)).Deserialize(stream);
                }
            }
            catch (Exception ex)
            {
                Logger.Logger.LogException(ex);
            }
            return new SureLockInfoModel();
        }

        public static void Save(SureLockInfoModel info)
        {
            try
            {
                using (var stream = File.Create(InfoPath))
                    new XmlSerializer(typeof(SureLockInfoModel)).Serialize(stream, info);
            }
            catch (Exception ex)
            {
                Logger.Logger.LogException(ex);
            }
        }

        public static void ClearLicenseInfo()
        {
            Save(new SureLockInfoModel());
        }
    }
}
