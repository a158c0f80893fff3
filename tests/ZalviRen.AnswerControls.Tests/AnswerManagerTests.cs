using System.Reflection;
using System.Text;
using Xunit;
using ZalviRen.AnswerControls;
using ZalviRen.AnswerControls.Entities;

namespace ZalviRen.AnswerControls.Tests
{
    public class AnswerManagerTests
    {
        [Fact]
        public void KeypadCallbackBecomesAnswerKeyPressWithItsText()
        {
            var manager = new DsAnswerManager();
            AnswerMsg answer = null;
            manager.AnswerKeyPress += (s, e) => answer = e.Msg;

            // The receiver DLL calls this back for a key press; the USB device is absent here.
            MethodInfo callback = typeof(JLAnswerDevice).GetMethod("ProcAnswerCallBack", BindingFlags.NonPublic | BindingFlags.Instance);
            callback.Invoke(manager.Device, new object[] { 1, 2, 5, new StringBuilder("ThisIsGoodClickStudentAB12CD34EFClickAnswerStuAnswerLB") });

            Assert.NotNull(answer);
            Assert.Equal(1, answer.DeviceCode);
            Assert.Equal(2, answer.DeviceMsg);
            Assert.Equal(5, answer.DeviceWParam);
            Assert.Equal("ThisIsGoodClickStudentAB12CD34EFClickAnswerStuAnswerLB", Encoding.UTF8.GetString(answer.DeviceLParam));
        }
    }
}
