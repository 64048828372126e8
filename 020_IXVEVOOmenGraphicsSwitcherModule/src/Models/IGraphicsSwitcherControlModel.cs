/*
 * Contract for setting and reading the graphics mode, choosing a default mode from detected
 * hardware, and launching NVDDS; GraphicsSwitcherControlModel implements it.
 */
using IXVEVO.Omen.Core.Model.DataStructure.Modules.GraphicsSwitcher.Enums;

namespace IXVEVO.Omen.GraphicsSwitcherModule.Models
{
    public interface IGraphicsSwitcherControlModel
    {
        /// <summary>
        /// 設定Graphics模式
        /// </summary>
        void SetGraphicsMode(GraphicsSwitcherMode mode);

        GraphicsSwitcherMode GetGraphicsMode();

        GraphicsSwitcherMode GetDefaultGraphicsMode();
        bool LaunchNVDDS();
    }
}
