/// <summary>
/// Keeps one shared camera and its control form in static fields, opened and closed through
/// JNI-style entry points called from Java. Connecting happens only when no camera is held or the
/// held one reports disconnected, and then the form is shown modally; disconnecting closes the form
/// first, then clears the camera's connected flag and drops both references.
/// </summary>
internal class CameraBridge
{
    internal static void DisconnectCamera()
    {
        if (ConnectedCamera.ControlDialog != null)
        {
            ((global::System.Windows.Forms.Form)ConnectedCamera.ControlDialog).Close();
            // Nulling the field lets later disconnects skip Close.
            ConnectedCamera.ControlDialog = null;
        }
        if ((object)ConnectedCamera.Camera != null)
        {
            ConnectedCamera.Camera.Connected = false;
            ConnectedCamera.Camera = null;
        }
    }

    internal unsafe static void Java_RenvoTor_showControlDialog(JNIEnv_* env, _jobject* caller)
    {
        // ShowDialog blocks this Java call until the form closes; a failed connect shows nothing.
        if (global::ConnectedCamera.ConnectCamera())
        {
            ((global::System.Windows.Forms.Form)ConnectedCamera.ControlDialog).ShowDialog();
        }
    }

    internal unsafe static void Java_RenvoTor_disconnectCamera(JNIEnv_* env, _jobject* caller)
    {
        global::CameraBridge.DisconnectCamera();
    }
}

public class ConnectedCamera
{
    public static global::ArtemisDotNetSDK.ArtemisCamera Camera = null;
    public static global::ArtDemo.Form1 ControlDialog = null;

    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    public static bool ConnectCamera()
    {
        // A held but disconnected camera is replaced, not reconnected, and its form is rebuilt
        // too.
        if ((object)ConnectedCamera.Camera == null || !ConnectedCamera.Camera.Connected)
        {
            try
            {
                ConnectedCamera.Camera = new global::ArtemisDotNetSDK.ArtemisCamera();
                ConnectedCamera.Camera.Connected = true;
                ConnectedCamera.ControlDialog = new global::ArtDemo.Form1(ConnectedCamera.Camera);
            }
            catch (global::System.Exception ex)
            {
                global::System.Windows.Forms.MessageBox.Show(ex.Message, "Ixsalin cameras", global::System.Windows.Forms.MessageBoxButtons.OK, global::System.Windows.Forms.MessageBoxIcon.Asterisk);
                // Both fields are reset so the next call retries from scratch.
                ConnectedCamera.Camera = null;
                ConnectedCamera.ControlDialog = null;
                return false;
            }
        }
        return true;
    }
}
