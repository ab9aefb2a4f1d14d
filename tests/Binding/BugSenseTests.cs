/*
 * Calls the BugSense init, start and close session entry points with a new Context, then checks
 * that no crash extra data is set afterwards.
 */
using Android.Content;
using Com.Bugsense.Trace;
using Xunit;

namespace FourWords.Tests.Binding
{
    public class BugSenseTests
    {
        [Fact]
        public void SessionCallsRunThroughTheJavaStandIn()
        {
            var context = new Context();

            BugSenseHandler.InitAndStartSession(context, "key");
            BugSenseHandler.StartSession(context);
            BugSenseHandler.CloseSession(context);

            Assert.Null(BugSenseHandler.CrashExtraData);
        }
    }
}
