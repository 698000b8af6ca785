/*
 * Declares a camera test that runs asynchronously with a trigger, an imager and a UI callback, and
 * that can be stopped.
 */
using System;
using System.Threading.Tasks;

using Ixsalin.Core;
using Ixsalin.Image;

namespace CameraTest {
    public interface ICameraTester {
        Task DoCameraTest(IImageTrigger trigger, CameraImagerVMCore imager, Action<Action> uiCallBack);
        void Stop();
    }
}
