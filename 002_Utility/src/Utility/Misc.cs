/*
 * Helpers that copy or compare objects by running them through DataContractSerializer, and that
 * convert between int, bool and string. Serialization and parse failures are caught and become
 * default results instead of exceptions.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace Utility
{
    public static class Misc
    {
        /// <summary>
        /// Copies obj by serializing it to memory and reading it back. Any failure, such as a type
        /// that cannot be serialized, returns default(T), which is null for reference types.
        /// </summary>
        public static T DeepClone<T>(this T obj)
        {
            T objResult = default(T);
            try
            {
                DataContractSerializer dcSer = new DataContractSerializer(typeof(T));

                using (MemoryStream memoryStream = new MemoryStream())
                {
                    dcSer.WriteObject(memoryStream, obj);
                    // The stream must be rewound before ReadObject, or reading starts at the end.
                    memoryStream.Position = 0;
                    T result = (T)dcSer.ReadObject(memoryStream);
                    objResult = result;
                }
            }
            catch (Exception)
            { }
            return objResult;
        }

        /// <summary>
        /// Serializes both objects, turns each byte array into a string and compares the strings.
        /// Equal serialized forms give true, and any exception gives false.
        /// </summary>
        public static bool AreEqualObjects<T>(T obj1, T obj2)
        {
            DataContractSerializer dcSer;
            MemoryStream memoryStreamObj1;
            try
            {
                dcSer = new DataContractSerializer(typeof(T));
                memoryStreamObj1 = new MemoryStream();

                using (memoryStreamObj1)
                using (MemoryStream memoryStreamObj2 = new MemoryStream())
                {
                    dcSer.WriteObject(memoryStreamObj1, obj1);
                    dcSer.WriteObject(memoryStreamObj2, obj2);
                    memoryStreamObj1.Position = 0;
                    memoryStreamObj2.Position = 0;
                    var val1 = memoryStreamObj1.ToArray();
                    var val2 = memoryStreamObj2.ToArray();
                    var compare1 = Encoding.Unicode.GetString(val1, 0, val1.Length);
                    var compare2 = Encoding.Unicode.GetString(val2, 0, val2.Length);
                    if (string.Compare(compare1, compare2) == 0)
                        return true;
                }
            }
            catch (Exception)
            { }

            return false;
        }

        /// <summary>
        /// Any nonzero value, negative ones included, gives true; for example -1 → true.
        /// </summary>
        public static bool IntToBool(int number)
        {
            if (number == 0)
                return false;
            else
                return true;
        }
        public static int BoolToInt(bool boolean)
        {
            if (boolean == false)
                return 0;
            else
                return 1;
        }

        /// <summary>
        /// Null, empty or whitespace gives 0. Text that int.Parse rejects, such as "12a", or that
        /// overflows, such as "3000000000", also gives 0. Surrounding spaces are accepted, so " 42
        /// " → 42.
        /// </summary>
        public static int StringToInt(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
                return 0;
            try
            {
                var returnValue = int.Parse(value);
                return returnValue;
            }
            catch
            {
                var returnValue = 0;
                return returnValue;
            }
        }
    }
}
