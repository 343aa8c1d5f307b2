/*
 * Ends the app on Android by killing the current process, registered as the Forms dependency for
 * IAndroidMethods.
 */
using PeekALot;
using PeekALot.Droid;
using Android.OS;

[assembly: Xamarin.Forms.Dependency(typeof(Storage.Droid.AndroidMethods))]

namespace Storage.Droid
{
    public class AndroidMethods : IAndroidMethods
    {
        public void CloseApp()
        {
            Process.KillProcess(Process.MyPid());
        }
    }
}
