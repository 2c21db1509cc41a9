/*
 * Activity base that raises an MvvmCross lifecycle event for each Android callback, so listeners
 * attached through the event source can follow the activity. Start-type events (create, new
 * intent, resume, start, restart) fire after the base call. Pause, stop, destroy, save-state,
 * activity-result and start-for-result events fire before it. Creation is reported twice, once
 * before base.OnCreate and once after it. Start and stop also open and close an Appboy session.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;

using Android.Support.V7.App;

using Android.Widget;

using Cirrious.CrossCore.Core;
using Cirrious.CrossCore.Droid.Views;

namespace Talsalor.Droid.Views
{
  public abstract class MvxActionBarEventSourceActivity : AppCompatActivity, IMvxEventSourceActivity
  {
    public event EventHandler DisposeCalled;
    public event EventHandler<MvxValueEventArgs<Bundle>> CreateWillBeCalled;
    public event EventHandler<MvxValueEventArgs<Bundle>> CreateCalled;
    public event EventHandler DestroyCalled;
    public event EventHandler<MvxValueEventArgs<Intent>> NewIntentCalled;
    public event EventHandler ResumeCalled;
    public event EventHandler PauseCalled;
    public event EventHandler StartCalled;
    public event EventHandler RestartCalled;
    public event EventHandler StopCalled;
    public event EventHandler<MvxValueEventArgs<Bundle>> SaveInstanceStateCalled;
    public event EventHandler<MvxValueEventArgs<MvxStartActivityForResultParameters>> StartActivityForResultCalled;
    public event EventHandler<MvxValueEventArgs<MvxActivityResultParameters>> ActivityResultCalled;

    protected override void OnCreate(Bundle savedInstanceState)
    {
      // CreateWillBeCalled lets listeners act before the base creation code, and CreateCalled lets
      // them act after it.
      this.CreateWillBeCalled.Raise(this, savedInstanceState);
      base.OnCreate(savedInstanceState);
      this.CreateCalled.Raise(this, savedInstanceState);
    }

    protected override void OnDestroy()
    {
      this.DestroyCalled.Raise(this);
      base.OnDestroy();
    }

    protected override void OnNewIntent(Intent intent)
    {
      base.OnNewIntent(intent);
      this.NewIntentCalled.Raise(this, intent);
    }

    protected override void OnResume()
    {
      base.OnResume();
      this.ResumeCalled.Raise(this);
    }

    protected override void OnPause()
    {
      this.PauseCalled.Raise(this);
      base.OnPause();
    }

    protected override void OnStart()
    {
      base.OnStart();
      this.StartCalled.Raise(this);
      // The session opens after the start event and closes in OnStop before base.OnStop, so each
      // started-to-stopped period is one session.
      Com.Appboy.Appboy.GetInstance (this).OpenSession (this);
    }

    protected override void OnRestart()
    {
      base.OnRestart();
      this.RestartCalled.Raise(this);
    }

    protected override void OnStop()
    {
      this.StopCalled.Raise(this);
      Com.Appboy.Appboy.GetInstance (this).CloseSession (this);
      base.OnStop();
    }

    public override void StartActivityForResult(Intent intent, int requestCode)
    {
      // Listeners hear about the request before the activity is launched.
      this.StartActivityForResultCalled.Raise(this, new MvxStartActivityForResultParameters(intent, requestCode));
      base.StartActivityForResult(intent, requestCode);
    }

    protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
    {
      this.ActivityResultCalled.Raise(this, new MvxActivityResultParameters(requestCode, resultCode, data));
      base.OnActivityResult(requestCode, resultCode, data);
    }

    protected override void OnSaveInstanceState(Bundle outState)
    {
      this.SaveInstanceStateCalled.Raise(this, outState);
      base.OnSaveInstanceState(outState);
    }

    protected override void Dispose(bool disposing)
    {
      // Raised only on explicit disposal, not when Dispose runs from a finalizer with disposing
      // false.
      if (disposing)
      {
        this.DisposeCalled.Raise(this);
      }
      base.Dispose(disposing);
    }
  }
}
