/*
 * Keeps splashIsShown, which Show, Hide and SetText each check first, so a repeated Show or Hide
 * does nothing. Show makes a fresh SplashForm each time and sets the flag before showing it. Any
 * exception in these methods is logged and not rethrown.
 */
using System;
using System.Windows.Forms;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls;
using QuaneRen.Globals;

namespace QuaneRen.MP2003.SAManager.GUI{
    /// <summary>
    /// Shows a SplashForm on the owner's thread. Form calls from another thread are posted
    /// through owner.BeginInvoke; on the owner's thread they run at once.
    /// </summary>
    public class Splash{
        private bool splashIsShown = false;
        private SplashForm splash = null;
        private readonly Form owner;
        /// <summary>
        /// Set to the thread that constructs the Splash; OnOwnerThread compares against it.
        /// </summary>
        private readonly System.Threading.Thread ownerThread = System.Threading.Thread.CurrentThread;


        public Splash(Form owner){
            this.owner = owner;
        }

        public void Show(){
            if (!splashIsShown){
                try{
                    splash = new SplashForm(owner);
                    ActionDelegate del = splash.ShowSplash;
                    splashIsShown = true;
                    if (OnOwnerThread)
                        del();
                    else
                        owner.BeginInvoke(del);
                }
                catch (Exception ex){
                    Log.Write(ex, null);
                }
            }
        }

        public void Hide(){
            //закрытие сплэш-формы
            if (splashIsShown){
                try{
                    splashIsShown = false;
                    if (splash != null){
                        ActionDelegate del = splash.HideSplash;
                        if (OnOwnerThread){
                            del();
                            return;
                        }
                        // Off the owner's thread, Hide blocks until the owner's thread has run
                        // HideSplash, so the splash is gone by the time Hide returns.
                        IAsyncResult result = owner.BeginInvoke(del);
                        result.AsyncWaitHandle.WaitOne();
                    }
                }
                catch (Exception ex){
                    Log.Write(ex, null);
                }
            }
        }

        public void SetText(string message){
            if (splashIsShown){
                try{
                    SetTextDelegate del = splash.SetSplashText;
                    // Always posted, even on the owner's thread, so the text changes only once the
                    // owner's message loop runs.
                    owner.BeginInvoke(del, new object[]{ message });
                }
                catch (Exception ex){
                    Log.Write(ex, null);
                }
            }
        }

        // The owner makes its Splash on its own thread (in its constructor).
        private bool OnOwnerThread{
            get { return System.Threading.Thread.CurrentThread == ownerThread; }
        }

        public bool IsShown{
            get { return splashIsShown; }
        }

        public Form Form{
            // Null until Show is first called; after Hide it still returns the last form.
            get { return splash; }
        }

        delegate void ActionDelegate();
        delegate void SetTextDelegate(string message);
    }
}
