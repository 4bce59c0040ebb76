/*
 * Runs one idle timer per active session. ExtendSession records the latest interaction and starts
 * a timer only when no session is active. When the timer fires, CheckExpired either sets a new
 * timer for the time that is left or ends the session and raises OnSessionExpired. EndTrackSession
 * increments timerVersion, which makes any pending timer stop when it fires.
 */
using System;
using Xamarin.Forms;

namespace Member.NativeApp.Services
{
    /// <summary>
    /// Tracks the signed-in session: it expires when SessionDuration passes with no user
    /// interaction. Each ExtendSession starts the idle period again.
    /// </summary>
    public class SessionManager
    {
        public static SessionManager Instance { get; } = new SessionManager();

        private DateTime lastInteraction;
        private int timerVersion;

        public TimeSpan SessionDuration { get; set; }

        public bool IsSessionActive { get; private set; }

        public event EventHandler OnSessionExpired;

        public void ExtendSession()
        {
            lastInteraction = DateTime.UtcNow;
            if (IsSessionActive)
            {
                return;
            }

            IsSessionActive = true;
            var version = ++timerVersion;
            Device.StartTimer(SessionDuration, () => CheckExpired(version));
        }

        private bool CheckExpired(int version)
        {
            if (version != timerVersion || !IsSessionActive)
            {
                return false;
            }

            // Example: with a 10 min duration and a last interaction 4 min after the timer
            // started, a check at 10 min finds 4 min left and sets a timer for those 4 min.
            var left = SessionDuration - (DateTime.UtcNow - lastInteraction);
            if (left > TimeSpan.Zero)
            {
                Device.StartTimer(left, () => CheckExpired(version));
                return false;
            }

            IsSessionActive = false;
            OnSessionExpired?.Invoke(this, EventArgs.Empty);
            return false;
        }

        public void EndTrackSession()
        {
            IsSessionActive = false;
            timerVersion++;
        }
    }
}
