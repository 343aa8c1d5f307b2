// Stand-in launcher: does Android's part in starting the app and no more. It prepares the main
// looper, creates MainActivity, calls OnCreate, OnStart and OnResume as Android would, then runs
// the main thread until the app is closed.
using Android.App;
using Android.OS;
using PeekALot.Droid;

Looper.PrepareMainLooper();
var activity = new MainActivity();
var instrumentation = new Instrumentation();
instrumentation.CallActivityOnCreate(activity, null);
instrumentation.CallActivityOnStart(activity);
instrumentation.CallActivityOnResume(activity);
Looper.Loop();
