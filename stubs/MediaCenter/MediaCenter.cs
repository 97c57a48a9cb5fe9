// A plain stand-in for Windows Media Center's add-in API, which no registry serves: Media Center
// is the host program and is not rebuilt here. It holds only what the add-in uses, with the
// constructors a host needs to make them; NavigateToPage writes the page's name on the console.
using System;
using System.Collections.Generic;

namespace Microsoft.MediaCenter
{
    public enum PageId
    {
        NowPlayingPicture,
        NowPlayingVisualization
    }

    public class MediaExperience
    {
        public MediaExperience(Dictionary<string, object> mediaMetadata)
        {
            MediaMetadata = mediaMetadata;
        }

        public IDictionary<string, object> MediaMetadata { get; private set; }
    }

    public class MediaCenterEnvironment
    {
        public MediaCenterEnvironment(MediaExperience mediaExperience)
        {
            MediaExperience = mediaExperience;
        }

        /// <summary>
        /// What plays now; null when nothing plays.
        /// </summary>
        public MediaExperience MediaExperience { get; private set; }

        public void NavigateToPage(PageId pageId, object pageParameters)
        {
            Console.WriteLine("NavigateToPage: " + pageId);
        }
    }
}

namespace Microsoft.MediaCenter.Hosting
{
    public interface IAddInModule
    {
        void Initialize(Dictionary<string, object> appInfo, Dictionary<string, object> entryPointInfo);
        void Uninitialize();
    }

    public interface IAddInEntryPoint
    {
        void Launch(AddInHost host);
    }

    public class AddInHost
    {
        public AddInHost(MediaCenterEnvironment mediaCenterEnvironment)
        {
            MediaCenterEnvironment = mediaCenterEnvironment;
        }

        public MediaCenterEnvironment MediaCenterEnvironment { get; private set; }
    }
}
