/*
 * Holds a log message text and a path, both set by the constructor.
 */
using System;

namespace Utility.Logger
{
    public class LogMessage
    {
        public LogMessage(String msg, String pth)
        {
            message = msg;
            path = pth;
        }
        public string message;
        public string path;
    }
}
