using System.Reflection;
using System.Text;
using Xunit;
using ZalviRen.AnswerControls.Entities;

namespace ZalviRen.AnswerControls.Tests
{
    public class AnswerManagerTests
    {
        // A key press carries its text; a receiver message without text (null, e.g. when it is unplugged) passes on without one.
        [Theory]
        [InlineData("ThisIsGoodClickStudentAB12CD34EFClickAnswerStuAnswerLB")]
        [InlineData(null)]
        public void KeypadCallbackBecomesAnswerKeyPressWithItsText(string text)
        {
            var manager = new DsAnswerManager();
            AnswerMsg answer = null;
            manager.AnswerKeyPress += (s, e) => answer = e.Msg;

            // The receiver DLL calls this back for a key press; the USB device is absent here.
            MethodInfo callback = typeof(JLAnswerDevice).GetMethod("ProcAnswerCallBack", BindingFlags.NonPublic | BindingFlags.Instance);
            callback.Invoke(manager.Device, new object[] { 1, 2, 5, text == null ? null : new StringBuilder(text) });

            Assert.NotNull(answer);
            Assert.Equal(1, answer.DeviceCode);
            Assert.Equal(2, answer.DeviceMsg);
            Assert.Equal(5, answer.DeviceWParam);
            Assert.Equal(text, answer.DeviceLParam == null ? null : Encoding.UTF8.GetString(answer.DeviceLParam));
        }
    }
}
