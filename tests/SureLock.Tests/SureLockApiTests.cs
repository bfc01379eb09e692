using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace SureLock.Tests
{
    public class SureLockApiTests
    {
        private static readonly Type Program = Assembly.Load("SureLockAPI").GetType("SureLockAPI.Program");

        private static string Run(params string[] args)
        {
            var main = Program.GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                main.Invoke(null, new object[] { args });
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        [Fact]
        public void Verbs_AnswerOnlyBesideStartKiosk_AndCheckTheirArgumentCount()
        {
            // the program looks for "<its folder>\Start Kiosk.exe", as it names it
            string startKiosk = Path.GetDirectoryName(Program.Assembly.Location) + @"\Start Kiosk.exe";
            File.Delete(startKiosk);
            Assert.Equal("", Run("ResetPassword", "1234"));

            File.WriteAllText(startKiosk, "");
            try
            {
                Assert.Contains("Arguments Length should be 3", Run("ResetPassword", "1234"));
                Assert.Contains("Arguments Length should be 2", Run("GetPasscode"));
                Assert.Equal("", Run("Unknown"));
            }
            finally
            {
                File.Delete(startKiosk);
            }
        }
    }
}
