/*
 * Holds app-wide static state that the views read, such as the presentation, analytics tracker and
 * version string, and sets up dependency resolution at startup. The constructor reads the assembly
 * version, registers a locator factory built with it, then resolves the tracker.
 */
using HyperSlide.Core;
using HyperSlide.Core.Services;
using SlideNinja.Views;
using System;
using System.Windows;
using DependencyResolution;


namespace SlideNinja
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        public static HyperSlide.Core.Presentation Presentation { get; set; }
        public static HyperSlide.Core.Slide ActiveSlide { get; set; }
        public static HyperSlide.Core.Database Database { get; set; }
        public static IAnalytics Tracker { get; set; }
        public static string VersionNumber { get; set; }

        public App()
        {
            VersionNumber = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            // VersionNumber must already be set, because the factory passes it to the locator it
            // creates.
            ServiceLocator.SetServiceLocator(() => new CustomServiceLocator(VersionNumber));

            Tracker = ServiceLocator.Current.GetInstance<IAnalytics>();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            // Ends the analytics session before the base shutdown runs.
            Tracker.EndTrack();
            base.OnExit(e);
        }
    }
}
