using System.Reflection;
using System.Threading;
using Xunit;

namespace Ixsalin.Tests.Services
{
    public class ServiceTests
    {
        class TestArtemisService : ArtemisHscService.ArtemisService
        {
            public void Start() { OnStart(new string[0]); }
            public void Stop() { OnStop(); }
        }

        class TestServiceMonitorService : ObleTor.ServiceMonitorService
        {
            public void Start() { OnStart(new string[0]); }
            public void Stop() { OnStop(); }
        }

        static Thread MainThread(object service)
        {
            return (Thread)service.GetType().BaseType
                .GetField("mainThread", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(service);
        }

        [Fact]
        public void CameraServiceRunsTheCoreUntilStopped()
        {
            var service = new TestArtemisService();
            service.Start();
            var thread = MainThread(service);

            // The core's start call holds the service thread until the stop call.
            Assert.False(thread.Join(500));
            service.Stop();
            Assert.True(thread.Join(5000));
        }

        [Fact]
        public void WatchdogServiceRunsItsMonitorUntilStopped()
        {
            var service = new TestServiceMonitorService();
            service.Start();
            var thread = MainThread(service);

            Assert.False(thread.Join(500));
            service.Stop();
            Assert.True(thread.Join(5000));
        }
    }
}
