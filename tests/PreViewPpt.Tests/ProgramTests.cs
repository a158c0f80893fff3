using System;
using System.IO;
using System.Reflection;
using log4net;
using log4net.Appender;
using log4net.Config;
using Xunit;

namespace PreViewPpt.Tests
{
    public class ProgramTests
    {
        private static readonly MemoryAppender Log = new MemoryAppender();

        static ProgramTests()
        {
            BasicConfigurator.Configure(LogManager.GetRepository(), Log);
        }

        private static string RunMain(params string[] args)
        {
            MethodInfo main = Assembly.Load("PreViewPpt").GetType("PreViewPpt.Program").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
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
        public void Main_OpensTheDeckInPowerPointAndStartsTheShow()
        {
            string deck = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".pptx");
            File.WriteAllText(deck, "deck");
            try
            {
                string output = RunMain(deck);

                Assert.Contains("opened " + deck + " (ReadOnly=msoTrue, Untitled=msoTrue, WithWindow=msoFalse)", output);
                Assert.Contains("slide show started for " + deck, output);
            }
            finally
            {
                File.Delete(deck);
            }
        }

        [Fact]
        public void Main_WithoutFile_LogsTheFailureInsteadOfThrowing()
        {
            Log.Clear();

            string output = RunMain();

            Assert.DoesNotContain("slide show started", output);
            Assert.Contains(Log.GetEvents(), e => e.RenderedMessage.StartsWith("异常信息："));
        }
    }
}
