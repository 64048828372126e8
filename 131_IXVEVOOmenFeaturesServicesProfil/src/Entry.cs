using IXVEVO.Omen.Core.Background.Basic;
using IXVEVO.Omen.Core.Common.Extensions;

namespace IXVEVO.Omen.Features.Services.Profiles.Background
{
    /// <summary>
    ///     Class Entry is to be inited by Core.Background,
    ///     that is the app to run all background service
    /// </summary>
    public class Entry : BaseEntry
    {
        /// <summary>
        ///     This is main entry to initialize background service
        /// </summary>
        /// <returns>success or not</returns>
        public override bool Initial()
        {
            this.LogInfo("ProfileBg : Profile background initialization.");
            // The service is static and created only on first call, so a repeated Initial reuses
            // the same instance but runs its Initial again.
            if (service == null)
                service = new ProfileService();
            service.Initial();
            return base.Initial();
        }

        /// <inheritdoc />
        public override bool Dispose()
        {
            // Requires Initial to have run first; the result is the service's own Dispose result,
            // not the base one.
            return service.Dispose();
        }

        /// <summary>
        /// Static, so shared by every Entry instance.
        /// </summary>
        private static ProfileService service;
    }
}
