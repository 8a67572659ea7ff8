/*
 * Drives the session lifecycle through the event broker. When the main form is shown, it
 * optionally runs the update check, then loads clips and facilities together. Only after both
 * finish does it publish SessionStarted, which other parts such as the joystick monitor wait for
 * before starting work. Closing the main form publishes SessionEnded, and each StateSaveRequested
 * event saves the shared state.
 */
using Appccelerate.EventBroker;
using Appccelerate.EventBroker.Handlers;
using System;
using System.Reflection;
using System.Threading.Tasks;
using BelnoBex.FlightSimulation.FsAtcChatter.Clips;
using BelnoBex.FlightSimulation.FsAtcChatter.Common;
using BelnoBex.FlightSimulation.FsAtcChatter.Configuration;
using BelnoBex.FlightSimulation.FsAtcChatter.Facilities;
using BelnoBex.FlightSimulation.FsAtcChatter.Updates;

namespace BelnoBex.FlightSimulation.FsAtcChatter.Session
{
    public class SessionManager : ISessionManager
    {
        [field: Obfuscation(Feature = "renaming", Exclude = true)]
        [EventPublication(EventTopics.SessionStarted)]
        public event EventHandler SessionStarted;
        [field: Obfuscation(Feature = "renaming", Exclude = true)]
        [EventPublication(EventTopics.SessionEnded)]
        public event EventHandler SessionEnded;

        private readonly IClipRepository mClipRepository;
        private readonly IFacilityRepository mFacilityRepository;
        private readonly IConfig mConfig;
        private readonly IState mState;
        private readonly IUpdateManager mUpdateManager;

        public SessionManager(IEventBroker eventBroker, IClipRepository clipRepository, IFacilityRepository facilityRepository, IConfig config, IState state, IUpdateManager updateManager)
        {
            mClipRepository = clipRepository;
            mFacilityRepository = facilityRepository;
            mConfig = config;
            mState = state;
            mUpdateManager = updateManager;
            // Registration lets the broker connect the events this class publishes and the
            // handlers it subscribes.
            eventBroker.Register(this);
        }

        [EventSubscription(EventTopics.MainFormShown, typeof(OnUserInterfaceAsync))]
        public async void OnMainFormShown(object sender, EventArgs e)
        {
            await StartSession();
        }
        [EventSubscription(EventTopics.MainFormClosing, typeof(OnUserInterface))]
        public void OnMainFormClosing(object sender, EventArgs e)
        {
            EndSession();
        }
        [EventSubscription(EventTopics.StateSaveRequested, typeof(OnUserInterfaceAsync))]
        public void OnStateSaveRequested(object sender, EventArgs e)
        {
            mState.Save();
        }

        private async Task StartSession()
        {
            // The update check finishes before any loading begins.
            if (mConfig.CheckForUpdates)
            {
                await mUpdateManager.DoVersionCheck();
            }
            // Clip and facility loading run concurrently. If either task fails, the await throws
            // and SessionStarted is not raised.
            await Task.WhenAll(mClipRepository.LoadClips(), mFacilityRepository.LoadFacilities());
            SessionStarted(this, EventArgs.Empty);
        }

        private void EndSession()
        {
            SessionEnded(this, EventArgs.Empty);
        }
    }
}
